/*
 * Animates the main menu. Play, MoreFun and RateUs slide in with staggered delays, and when RateUs
 * arrives, MoreFun and RateUs start a looping horizontal pulse. Escape slides in the quit dialog
 * and sets btnPress, which blocks the Play, MoreFun and RateUs handlers. btnNo clears the flag and
 * slides the dialog back, and btnYes quits.
 */
using UnityEngine;

public class MainMenuEfftecs : MonoBehaviour
{
    private bool btnPress;
    // Use this for initialization
    void Start()
    {
        iTween.MoveTo(GameObject.Find("Play"), iTween.Hash("x", 0f, "y", -1.5f, "time", 1, "delay", 0.6f, "easetype", iTween.EaseType.easeOutBack));
        iTween.MoveTo(GameObject.Find("MoreFun"), iTween.Hash("x", -2.5f, "y", -1.5f, "time", 1, "delay", 1.2f, "easetype", iTween.EaseType.easeOutBack));
        iTween.MoveTo(GameObject.Find("RateUs"), iTween.Hash("x", 2.5f, "y", -1.5f, "time", 1, "delay", 1.2f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "ScaleRateUs", "oncompletetarget", this.gameObject));
    }
    void ScaleRateUs()
    {
        // pingPong loops the x scale between its current value and 0.8, taking 2 s each way.
        iTween.ScaleTo(GameObject.Find("MoreFun"), iTween.Hash("x", 0.8f, "time", 2, "easetype", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
        iTween.ScaleTo(GameObject.Find("RateUs"), iTween.Hash("x", 0.8f, "time", 2, "easetype", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            iTween.MoveTo(GameObject.Find("Dialog"), iTween.Hash("x", 0, "time", 2, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            btnPress = true;
        }
    }
    void btnPlay()
    {
        if (!btnPress)
            Application.LoadLevel("1_Levels");
    }
    void btnFun()
    {

        if (!btnPress)
            TsAdsManager.LoadMoreFun();
    }
    void btnRateUs()
    {
        if (!btnPress)
            TsAdsManager.RateUs();
    }
    void btnYes()
    {
        Application.Quit();
    }
    void btnNo()
    {
        btnPress = false;
        iTween.MoveTo(GameObject.Find("Dialog"), iTween.Hash("x", -10, "time", 2, "delay", 0.3f, "easetype", iTween.EaseType.easeInBack));
    }
}
