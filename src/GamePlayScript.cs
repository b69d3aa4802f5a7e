/*
 * Sets up and runs one round of the driving level chosen by the saved levelConditions value. Start
 * resets the shared GameManager flags and picks the time limit, drive prompt, truck pose, target
 * point and intro panel for that level. It keeps the truck frozen and the countdown held. btnOk
 * slides the intro away, and its tween callback ColorChangeToOne starts the round. Update counts
 * down and shows mm:ss. When time runs out without a win, it sets gameover, which
 * DeliveryPointScript checks, shows TimesUp and freezes time through TimeZero. The remaining
 * handlers pause, resume, replay, advance or leave, and reset the global time scale and audio
 * pause before each scene load.
 */
using UnityEngine;
using System.Collections;

public class GamePlayScript : MonoBehaviour
{

    /// <summary>
    /// Indexed by levelConditions minus one; Start activates only the entry for the current level.
    /// </summary>
    public GameObject[] LPlay;
    /// <summary>
    /// Start overwrites this with the tk2dTextMesh found on the object named Timer.
    /// </summary>
    public tk2dTextMesh timer;
    public GameObject Truck;
    /// <summary>
    /// Each level activates only one of these two: forward for levels 4 and 5, reverse for the
    /// others.
    /// </summary>
    public GameObject forward;
    public GameObject reverse;
    /// <summary>
    /// countdownStopped holds the countdown until the intro panel is dismissed. timeUpHandled makes the
    /// time-out branch run only once.
    /// </summary>
    private bool countdownStopped;
    private bool timeUpHandled;

    /// <summary>
    /// Seconds remaining. Start sets it per level, so the 10 stays only when levelConditions is
    /// outside 1 to 8.
    /// </summary>
    private float Count = 10;
    // Use this for initialization
    void Start()
    {

        // Clears the shared flags that this script and DeliveryPointScript read, at every start of
        // the gameplay scene.
        GameManager.Instance.Counter = 0;
        GameManager.Instance.gameover = false;
        GameManager.Instance.win = false;
        GameManager.Instance.arrowFollow = false;

        countdownStopped = true;
        timeUpHandled = false;

        timer = GameObject.Find("Timer").GetComponent<tk2dTextMesh>();
        // The controls and timer stay hidden while the intro panel is up, until btnOk's tween
        // completes.
        ColorChangeToZero();


        // Each branch sets the limit, shows a drive prompt, slides in the LevelN panel, places the
        // truck and target, and enables the matching LPlay entry. Level 1, for example, starts at
        // 120 s, shown as 02:00.
        if (PlayerPrefs.GetInt("levelConditions") == 1)
        {
            Count = 120;
            reverse.SetActive(true);
            iTween.MoveTo(GameObject.Find("Level1"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            Truck.transform.localPosition = new Vector3(214.56f, -30.1f, 467.34f);
            Truck.transform.localRotation = Quaternion.Euler(353.3f, 313.71f, 0.00f);
            moveDeliveryPoint("DeliveryPoint", new Vector3(-155.52f, 53.77f, 728.11f), new Vector3(78.73169f, -62.12042f, 5.636246f));
            LPlay[0].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 2)
        {
            Count = 140;
            reverse.SetActive(true);
            iTween.MoveTo(GameObject.Find("Level2"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            Truck.transform.localPosition = new Vector3(87.59f, 58.81f, 870.88f);
            Truck.transform.localRotation = Quaternion.Euler(6.3f, 225.00f, 1.88f);
            moveDeliveryPoint("DeliveryPoint", new Vector3(200.2f, -23.20f, 576.4f), new Vector3(97.7f, 140f, 5.636246f));
            LPlay[1].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 3)
        {
            Count = 150;
            reverse.SetActive(true);
            // Levels 3 and 8 place ParkingPoint instead of DeliveryPoint and turn arrowFollow on;
            // DeliveryPointScript clears it when the truck parks there.
            GameManager.Instance.arrowFollow = true;
            iTween.MoveTo(GameObject.Find("Level3"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            Truck.transform.localPosition = new Vector3(348.79f, -40.01f, 420.34f);
            Truck.transform.localRotation = Quaternion.Euler(-0.4f, 254.97f, 0.00f);
            moveDeliveryPoint("ParkingPoint", new Vector3(-155.52f, 53.77f, 728.11f), new Vector3(78.73169f, -62.12042f, 5.636246f));
            LPlay[2].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 4)
        {
            Count = 140;
            forward.SetActive(true);
            iTween.MoveTo(GameObject.Find("Level4"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            Truck.transform.localPosition = new Vector3(-866.28f, -17.53f, 518.72f);
            Truck.transform.localRotation = Quaternion.Euler(-3.4f, 45.64f, 0.00f);
            moveDeliveryPoint("DeliveryPoint", new Vector3(-173.90f, -37.96f, 387.53f), new Vector3(94.7f, 123.2f, 0.0458f));
            LPlay[3].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 5)
        {
            Count = 170;
            forward.SetActive(true);
            iTween.MoveTo(GameObject.Find("Level5"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            Truck.transform.localPosition = new Vector3(-43.70f, 5.67f, 600.78f);
            Truck.transform.localRotation = Quaternion.Euler(348.3f, -58.8f, 0.00f);
            moveDeliveryPoint("DeliveryPoint", new Vector3(411.16f, -41.81f, 603), new Vector3(90.3f, -37.2f, 0.1148224f));
            LPlay[4].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 6)
        {
            Count = 180;
            reverse.SetActive(true);
            iTween.MoveTo(GameObject.Find("Level6"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            Truck.transform.localPosition = new Vector3(426.25f, -39.89f, 530.00f);
            Truck.transform.localRotation = Quaternion.Euler(360.17f, -181.4f, 0.00f);
            moveDeliveryPoint("DeliveryPoint", new Vector3(23.94f, -21.9f, 487.87f), new Vector3(81.19006f, 14.24197f, 179.9561f));
            LPlay[5].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 7)
        {
            Count = 90;
            reverse.SetActive(true);
            iTween.MoveTo(GameObject.Find("Level7"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            Truck.transform.localPosition = new Vector3(-27.00f, -29.67f, 432.10f);
            Truck.transform.localRotation = Quaternion.Euler(7.5f, 224.53f, 0.00f);
            moveDeliveryPoint("DeliveryPoint", new Vector3(-591.8f, -31.6f, 466.6f), new Vector3(94.9f, 138.4f, 179.9561f));
            LPlay[6].SetActive(true);
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 8)
        {
            Count = 320;
            reverse.SetActive(true);
            GameManager.Instance.arrowFollow = true;
            iTween.MoveTo(GameObject.Find("Level8"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            Truck.transform.localPosition = new Vector3(110.10f, 62.18f, 894.32f);
            Truck.transform.localRotation = Quaternion.Euler(2.54f, 221.5f, -1.29f);
            moveDeliveryPoint("ParkingPoint", new Vector3(106.21f, -11.79f, 577.65f), new Vector3(802.9f, 321f, 5.63623f));
            LPlay[7].SetActive(true);
        }

        // The truck cannot move during the intro; ColorChangeToOne releases it.
        Truck.GetComponent<Rigidbody>().isKinematic = true;
        TsAdsManager.InitializeAdmobInterstitial();
    }
    /// <summary>
    /// Slides the current level's intro panel up and out. On completion, iTween calls
    /// ColorChangeToOne on this object, which starts the countdown and frees the truck.
    /// </summary>
    void btnOk()
    {

        if (PlayerPrefs.GetInt("levelConditions") == 1)
        {
            iTween.MoveTo(GameObject.Find("Level1"), iTween.Hash("x", 0, "y", 10f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ColorChangeToOne", "oncompletetarget", this.gameObject));
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 2)
        {
            iTween.MoveTo(GameObject.Find("Level2"), iTween.Hash("x", 0, "y", 10f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ColorChangeToOne", "oncompletetarget", this.gameObject));
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 3)
        {
            iTween.MoveTo(GameObject.Find("Level3"), iTween.Hash("x", 0, "y", 10f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ColorChangeToOne", "oncompletetarget", this.gameObject));
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 4)
        {
            iTween.MoveTo(GameObject.Find("Level4"), iTween.Hash("x", 0, "y", 10f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ColorChangeToOne", "oncompletetarget", this.gameObject));
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 5)
        {
            iTween.MoveTo(GameObject.Find("Level5"), iTween.Hash("x", 0, "y", 10f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ColorChangeToOne", "oncompletetarget", this.gameObject));
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 6)
        {
            iTween.MoveTo(GameObject.Find("Level6"), iTween.Hash("x", 0, "y", 10f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ColorChangeToOne", "oncompletetarget", this.gameObject));
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 7)
        {
            iTween.MoveTo(GameObject.Find("Level7"), iTween.Hash("x", 0, "y", 10f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ColorChangeToOne", "oncompletetarget", this.gameObject));
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 8)
        {
            iTween.MoveTo(GameObject.Find("Level8"), iTween.Hash("x", 0, "y", 10f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ColorChangeToOne", "oncompletetarget", this.gameObject));
        }
    }
    void Update()
    {

        // GetKey is true on every frame the key is held. Time scale and audio pause are static and
        // persist across scene loads, so both are reset before returning to level select.
        if (Input.GetKey(KeyCode.Escape))
        {
            Time.timeScale = 1;
            AudioListener.pause = false;
            Application.LoadLevel("1_Levels");
        }



        // This runs before the decrement below. The frame in which Count falls under 1 shows
        // 00:00, and the time-out follows on the next frame.
        if (Count < 1 && timeUpHandled != true)
        {

            // A win already set by DeliveryPointScript skips the loss handling, but the countdown
            // is still stopped below.
            if (GameManager.Instance.win != true)
            {
                Truck.GetComponent<Rigidbody>().isKinematic = true;
                // From here on, DeliveryPointScript ignores trigger entries.
                GameManager.Instance.gameover = true;
                ColorChangeToZero();
                AudioListener.pause = true;
                iTween.MoveTo(GameObject.Find("TimesUp"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
                // WaitForSeconds uses scaled time, so the 2.75 s lets the TimesUp tween play
                // before time is frozen.
                StartCoroutine(TimeZero());

            }

            // Setting countdownStopped also freezes the timer text at its last value.
            countdownStopped = true;
            timeUpHandled = true;


        }

        if (countdownStopped != true)
        {
            // Once TimeZero sets timeScale to 0, deltaTime is 0 and the count stops without
            // touching countdownStopped. During the 2.75 s before that, it keeps running.
            Count -= Time.deltaTime;

            // For example, Count 125.4 gives minutes FloorToInt(2.09) = 2 and seconds
            // FloorToInt(5.4) = 5, formatted as 02:05.
            float minutes = Mathf.FloorToInt(Count / 60);
            float seconds = Mathf.FloorToInt(Count % 60);
            timer.text = string.Format("{0:00}:{1:00}", minutes, seconds);

        }



    }
    /// <summary>
    /// Reloads this same scene with levelConditions one higher, so Start configures the next level.
    /// </summary>
    void btnNextLevel()
    {
        int nextLevel = PlayerPrefs.GetInt("levelConditions") + 1;
        PlayerPrefs.SetInt("levelConditions", nextLevel);
        Debug.Log(PlayerPrefs.GetInt("levelConditions"));
        TsAdsManager.ShowChartboost();
        Application.LoadLevel("2_GamePlay");
    }

    /// <summary>
    /// Hides the controls and slides the pause menu in. Time freezes only when TimeZero runs 2.75 s
    /// later.
    /// </summary>
    void btnPause()
    {
        ColorChangeToZero();
        AudioListener.pause = true;

        iTween.MoveTo(GameObject.Find("PauseMenu"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        StartCoroutine(TimeZero());
    }

    /// <summary>
    /// Shared by pause and time-out; it freezes the game by setting the global time scale.
    /// </summary>
    IEnumerator TimeZero()
    {
        yield return new WaitForSeconds(2.75f);
        Time.timeScale = 0;
    }

    void btnMenu()
    {
        TsAdsManager.ShowAdmobInterstitial();
        Time.timeScale = 1;
        AudioListener.pause = false;

        Application.LoadLevel("0_MainMenu");
    }

    void btnReplay()
    {
        TsAdsManager.ShowUnityAd();
        Time.timeScale = 1;
        AudioListener.pause = false;
        Application.LoadLevel("2_GamePlay");
    }

    void btnResume()
    {
        // Cancels any pending TimeZero, so resuming within 2.75 s of pausing prevents a late
        // freeze.
        StopAllCoroutines();
        Time.timeScale = 1;
        AudioListener.pause = false;
        iTween.MoveTo(GameObject.Find("PauseMenu"), iTween.Hash("x", -10f, "y", 0f, "time", 2, "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ColorChangeToOneForResume", "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// Restores the controls and the timer and pause button positions, as ColorChangeToOne does. It
    /// leaves countdownStopped and the truck's kinematic state alone, since pausing never changed
    /// them.
    /// </summary>
    public void ColorChangeToOneForResume()
    {
        GameObject.Find("Gas").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        GameObject.Find("Brake").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        GameObject.Find("Steering Wheel").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        iTween.MoveTo(GameObject.Find("TimerBg"), iTween.Hash("y", 1.7f, "time", 1, "easetype", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(GameObject.Find("Pause"), iTween.Hash("y", 1.6f, "time", 1, "easetype", iTween.EaseType.easeOutElastic));
    }

    /// <summary>
    /// In this script, the only place that clears countdownStopped and makes the truck dynamic.
    /// </summary>
    public void ColorChangeToOne()
    {
        countdownStopped = false;
        Truck.GetComponent<Rigidbody>().isKinematic = false;
        GameObject.Find("Gas").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        GameObject.Find("Brake").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        GameObject.Find("Steering Wheel").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        iTween.MoveTo(GameObject.Find("TimerBg"), iTween.Hash("y", 1.7f, "time", 1, "easetype", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(GameObject.Find("Pause"), iTween.Hash("y", 1.6f, "time", 1, "easetype", iTween.EaseType.easeOutElastic));
    }

    /// <summary>
    /// Alpha 0 hides the Gas, Brake and Steering Wheel images. TimerBg and Pause tween to y 4
    /// instead of the 1.7 and 1.6 used when showing them. Called from Start, time-out, pause and
    /// DeliveryPointScript.
    /// </summary>
    public void ColorChangeToZero()
    {
        GameObject.Find("Gas").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
        GameObject.Find("Brake").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
        GameObject.Find("Steering Wheel").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
        iTween.MoveTo(GameObject.Find("TimerBg"), iTween.Hash("y", 4f, "time", 1, "easetype", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(GameObject.Find("Pause"), iTween.Hash("y", 4f, "time", 1, "easetype", iTween.EaseType.easeOutElastic));
    }
    /// <summary>
    /// Same helper as in DeliveryPointScript: local position, world Euler rotation.
    /// </summary>
    private void moveDeliveryPoint(string name, Vector3 pos, Vector3 rot)
    {
        GameObject.Find(name).transform.localPosition = pos;
        GameObject.Find(name).transform.eulerAngles = rot;
    }
}
