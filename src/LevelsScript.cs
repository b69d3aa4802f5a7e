/*
 * Shows the level-select screen. Start treats a stored Level of 0 (the GetInt default for a
 * missing key) as 1 and deactivates the objects l1 through lN for each unlocked level. It then
 * drops the L1 to L8 buttons into two rows. btnLevel accepts only unlocked levels, saves the
 * choice as levelConditions and loads the gameplay scene.
 */
using UnityEngine;

public class LevelsScript : MonoBehaviour
{
    public GameObject loadingMenu;
    static int Level = 1;
    static int levelConditions = 1;

    private bool btnPress;
    float delay1 = 0.2f;
    float delay2 = 0.2f;
    // Use this for initialization
    void Start()
    {

        btnPress = false;
        Level = 1;

        if (PlayerPrefs.GetInt("Level") == 0)
        {
            PlayerPrefs.SetInt("Level", 1);
        }
        Debug.Log(PlayerPrefs.GetInt("Level"));

        for (int i = 1; i <= PlayerPrefs.GetInt("Level"); i++)
        {
            GameObject.Find("l" + i).SetActive(false);
        }



        // The delay grows before each call, so L1 to L4 start at 0.4, 0.6, 0.8 and 1.0 s, and L5
        // to L8 use the same delays.
        for (int i = 1; i <= 4; i++)
        {
            delay1 = delay1 + 0.2f;
            iTween.MoveTo(GameObject.Find("L" + i), iTween.Hash("y", 0.84f, "delay", delay1, "easetype", iTween.EaseType.easeInBounce));
        }
        for (int i = 5; i <= 8; i++)
        {
            delay2 = delay2 + 0.2f;
            iTween.MoveTo(GameObject.Find("L" + i), iTween.Hash("y", -0.78f, "delay", delay2, "easetype", iTween.EaseType.easeInBounce));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.LoadLevel("0_MainMenu");
    }

    void btnLevel(int num)
    {
        if (!btnPress && num <= PlayerPrefs.GetInt("Level"))
        {
            PlayerPrefs.SetInt("levelConditions", num);
            loadingMenu.SetActive(true);
            TsAdsManager.ShowAdmobInterstitial();
            Application.LoadLevel("2_GamePlay");
        }
    }
}
