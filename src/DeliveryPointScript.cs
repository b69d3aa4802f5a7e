/*
 * Runs on the vehicle and reacts to its trigger contacts with the objects named ParkingPoint and
 * DeliveryPoint. In levels 3 and 8, reaching ParkingPoint stops the vehicle, hides the driving
 * controls and plays AgentAnim, and WaitForDeliveryPoint hands control back after 5 seconds and
 * moves both points. Reaching DeliveryPoint sets the shared win flag, freezes the vehicle, plays a
 * character animation and later slides in a result panel through LevelDialogIn. If the level just
 * finished is the highest unlocked one, it also unlocks the next. GameManager's gameover flag, set
 * when the countdown runs out, blocks every branch.
 */
using UnityEngine;
using System.Collections;

public class DeliveryPointScript : MonoBehaviour
{
    public GameObject AgentAnim;
    public GameObject CriminalAnim;
    public GameObject SecondCop;
    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// The three ifs are independent rather than else-if, so in levels 3 and 8 the parking check
    /// and the delivery check are both tested on each trigger entry.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (PlayerPrefs.GetInt("levelConditions") == 3 && GameManager.Instance.gameover != true)
        {
            if (other.transform.name == "ParkingPoint")
            {
                GameManager.Instance.arrowFollow = false;
                // Freezing the body holds the vehicle at the parking point. WaitForDeliveryPoint
                // undoes this, the hidden controls and AgentAnim after 5 seconds.
                gameObject.GetComponent<Rigidbody>().isKinematic = true;
                GameObject.Find("Gas").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
                GameObject.Find("Brake").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
                GameObject.Find("Steering Wheel").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
                AgentAnim.SetActive(true);
                StartCoroutine(WaitForDeliveryPoint());
            }
        }
        // Same stop as in level 3; only the positions WaitForDeliveryPoint applies afterwards
        // differ.
        if (PlayerPrefs.GetInt("levelConditions") == 8 && GameManager.Instance.gameover != true)
        {
            if (other.transform.name == "ParkingPoint")
            {
                GameManager.Instance.arrowFollow = false;
                gameObject.GetComponent<Rigidbody>().isKinematic = true;
                GameObject.Find("Gas").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
                GameObject.Find("Brake").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
                GameObject.Find("Steering Wheel").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
                AgentAnim.SetActive(true);
                StartCoroutine(WaitForDeliveryPoint());
            }
        }
        if (other.transform.name == "DeliveryPoint")
        {
            if (GameManager.Instance.gameover != true)
            {
                // Setting win first makes GamePlayScript skip its TimesUp handling when the
                // countdown later ends.
                GameManager.Instance.win = true;
                gameObject.GetComponent<Rigidbody>().isKinematic = true;
                // The control-hiding helper is reached through the GamePlayScript attached to the
                // object named TimerBg.
                GameObject.Find("TimerBg").GetComponent<GamePlayScript>().ColorChangeToZero();

                // The delay before LevelDialogIn keeps the animation on screen. Levels 1 and 3 use
                // AgentAnim for 5 s, levels 2, 4, 5, 7 and 8 use CriminalAnim for 3 s, and other
                // levels such as 6 wait 0.5 s with no animation.
                if (PlayerPrefs.GetInt("levelConditions") == 1 || PlayerPrefs.GetInt("levelConditions") == 3)
                {
                    AgentAnim.SetActive(true);
                    Invoke("LevelDialogIn", 5);
                }
                else if (PlayerPrefs.GetInt("levelConditions") == 2 || PlayerPrefs.GetInt("levelConditions") == 4 || PlayerPrefs.GetInt("levelConditions") == 5 || PlayerPrefs.GetInt("levelConditions") == 7 || PlayerPrefs.GetInt("levelConditions") == 8)
                {
                    CriminalAnim.SetActive(true);
                    Invoke("LevelDialogIn", 3);
                }
                else
                {
                    Invoke("LevelDialogIn", 0.5f);
                }

                // A level is unlocked only when the one just played is the highest unlocked.
                // Finishing level 3 with Level stored as 3 sets it to 4, while replaying level 2
                // with Level at 5 changes nothing. There is no branch for 8, so this code raises
                // Level to 8 at most.
                if (PlayerPrefs.GetInt("levelConditions") == PlayerPrefs.GetInt("Level"))
                {
                    if (PlayerPrefs.GetInt("Level") == 1)
                    {
                        print("L1");
                        PlayerPrefs.SetInt("Level", 2);
                    }
                    else if (PlayerPrefs.GetInt("Level") == 2)
                    {
                        print("L2");
                        PlayerPrefs.SetInt("Level", 3);
                    }
                    else if (PlayerPrefs.GetInt("Level") == 3)
                    {
                        print("L3");
                        PlayerPrefs.SetInt("Level", 4);
                    }
                    else if (PlayerPrefs.GetInt("Level") == 4)
                    {
                        print("L4");
                        PlayerPrefs.SetInt("Level", 5);
                    }
                    else if (PlayerPrefs.GetInt("Level") == 5)
                    {
                        print("L5");
                        PlayerPrefs.SetInt("Level", 6);
                    }
                    else if (PlayerPrefs.GetInt("Level") == 6)
                    {
                        print("L6");
                        PlayerPrefs.SetInt("Level", 7);
                    }
                    else if (PlayerPrefs.GetInt("Level") == 7)
                    {
                        print("L7");
                        PlayerPrefs.SetInt("Level", 8);
                    }
                }
            }
        }
    }
    /// <summary>
    /// After 5 seconds this hides AgentAnim, frees the body and shows the controls again. It then
    /// moves DeliveryPoint to the level's delivery spot and ParkingPoint to a spot both levels
    /// share.
    /// </summary>
    IEnumerator WaitForDeliveryPoint()
    {
        yield return new WaitForSeconds(5);
        AgentAnim.SetActive(false);
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        GameObject.Find("Gas").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        GameObject.Find("Brake").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        GameObject.Find("Steering Wheel").GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        if (PlayerPrefs.GetInt("levelConditions") == 3)
        {
            moveDeliveryPoint("DeliveryPoint", new Vector3(-254.1f, -0.4f, 589.9f), new Vector3(103.5f, 132.7f, 0.04580688f));
            moveDeliveryPoint("ParkingPoint", new Vector3(-1769, 124, 1391f), new Vector3(78.73169f, -62.12042f, 5.636246f));
        }
        if (PlayerPrefs.GetInt("levelConditions") == 8)
        {
            moveDeliveryPoint("DeliveryPoint", new Vector3(-279.45f, -14.77f, 522.23f), new Vector3(85.6f, 329.3f, 359.9681f));
            moveDeliveryPoint("ParkingPoint", new Vector3(-1769, 124, 1391f), new Vector3(78.73169f, -62.12042f, 5.636246f));
        }

    }
    /// <summary>
    /// Invoked by name from OnTriggerEnter. It hides whichever animation was shown, then slides in
    /// the Win panel for level 8 and the LevelComplete panel for every other level.
    /// </summary>
    private void LevelDialogIn()
    {
        if (PlayerPrefs.GetInt("levelConditions") == 1 || PlayerPrefs.GetInt("levelConditions") == 3)
        {
            AgentAnim.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("levelConditions") == 2 || PlayerPrefs.GetInt("levelConditions") == 4 || PlayerPrefs.GetInt("levelConditions") == 5 || PlayerPrefs.GetInt("levelConditions") == 7 || PlayerPrefs.GetInt("levelConditions") == 8)
        {
            CriminalAnim.SetActive(false);
        }
        if (PlayerPrefs.GetInt("levelConditions") == 8)
        {
            iTween.MoveTo(GameObject.Find("Win"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            iTween.MoveTo(GameObject.Find("LevelComplete"), iTween.Hash("x", 0f, "y", 0f, "time", 2, "islocal", true, "delay", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        }
    }
    /// <summary>
    /// Sets the local position but the world Euler rotation of the object found by name;
    /// GamePlayScript holds an identical helper.
    /// </summary>
    private void moveDeliveryPoint(string name, Vector3 pos, Vector3 rot)
    {
        GameObject.Find(name).transform.localPosition = pos;
        GameObject.Find(name).transform.eulerAngles = rot;
    }
}
