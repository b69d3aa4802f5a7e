// Plain stand-in for the ad and store services (interstitials, Chartboost, Unity Ads, the store's
// pages): each call logs its own name; no ad or store page is shown.
using UnityEngine;

public static class TsAdsManager
{
    public static void InitializeAdmobInterstitial() { Log(nameof(InitializeAdmobInterstitial)); }
    public static void ShowAdmobInterstitial() { Log(nameof(ShowAdmobInterstitial)); }
    public static void ShowChartboost() { Log(nameof(ShowChartboost)); }
    public static void ShowUnityAd() { Log(nameof(ShowUnityAd)); }
    public static void LoadMoreFun() { Log(nameof(LoadMoreFun)); }
    public static void RateUs() { Log(nameof(RateUs)); }

    static void Log(string call)
    {
        Debug.Log("TsAdsManager." + call);
    }
}
