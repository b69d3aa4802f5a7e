// The start: a console program that plays the engine's part. It builds each scene's named objects,
// loads 0_MainMenu and runs the commands typed on standard input, one a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Length of one simulated frame in seconds. "wait" converts seconds into a whole number of
    /// these frames, and "key" holds its key for exactly one of them.
    /// </summary>
    const float Step = 1 / 60f;

    public static void Main()
    {
        // Invariant culture makes int.Parse in "tap" and the "0.##" format in Show use a dot as
        // the decimal point, whatever the machine's settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        string line;
        // Reads commands until input ends or Application.Quit sets Engine.Quitting. An empty line
        // falls through to the help text.
        while (!Engine.Quitting && (line = Console.ReadLine()) != null)
            Run(line);
    }

    public static void Start()
    {
        // Builder must be set before Load, because Load calls it to create the scene's objects.
        // Every later level load goes through it as well.
        Engine.Builder = Build;
        Engine.Load("0_MainMenu");
    }

    /// <summary>One typed command: tap METHOD [N], key escape, wait SECONDS, enter NAME or show.</summary>
    public static void Run(string line)
    {
        // Splits into at most two parts, so "enter" keeps a name that contains spaces, such as
        // "Steering Wheel", whole.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
                string[] tap = rest.Split(' ');
                // The optional number is boxed as an int and passed to one-parameter handlers.
                // Engine.Call drops it for parameterless methods. Without a number, null is
                // passed.
                object value = tap.Length > 1 ? int.Parse(tap[1]) : null;
                // Only objects active at the time of the tap receive it. The list is copied first
                // because handlers may change Engine.objects. For example, "tap btnLevel 1" calls
                // btnLevel(1) on every component of every active object that defines it.
                foreach (GameObject o in Engine.objects.Where(o => o.activeSelf).ToList())
                    o.SendMessage(tap[0], value);
                break;
            case "key":
                // Parsing ignores case, so "escape" matches KeyCode.Escape. An unknown name
                // throws.
                KeyCode key = Enum.Parse<KeyCode>(rest, true);
                Engine.Held.Add(key);
                // Held for exactly one frame, so Input.GetKeyDown sees it once. Frame then copies
                // Held into heldBefore, so a second "key" with no frame in between is not seen as
                // a new press.
                Engine.Frame(Step);
                Engine.Held.Remove(key);
                break;
            case "wait":
                // Seconds are rounded to whole frames: 0.1 gives 6 frames, 2.05 gives 123, 0.02
                // gives 1. Less than half a frame gives none. Frame scales each step by timeScale,
                // so at timeScale 0 frames still pass but deltaTime stays 0.
                for (int i = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Step); i > 0; i--)
                    Engine.Frame(Step);
                break;
            case "enter":
                // Imitates the truck driving into the named object. Find sees only active objects,
                // so an unknown or inactive name throws NullReferenceException.
                GameObject.Find("Truck").SendMessage("OnTriggerEnter", GameObject.Find(rest).GetComponent<Collider>());
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("commands: tap METHOD [N], key escape, wait SECONDS, enter NAME, show");
                break;
        }
    }

    static void Show()
    {
        GameManager game = GameManager.Instance;
        Console.WriteLine($"scene {Engine.Scene}, timeScale {Time.timeScale}, pause {AudioListener.pause}, Level {PlayerPrefs.GetInt("Level")}, levelConditions {PlayerPrefs.GetInt("levelConditions")}, win {game.win}, gameover {game.gameover}, arrowFollow {game.arrowFollow}");
        foreach (GameObject o in Engine.objects)
        {
            // Unlike Find, this loop lists inactive objects too, in the order they were made.
            string line = $"  {o.name}: active {o.activeSelf}, position {Format(o.transform.localPosition)}";
            if (o.GetComponent<Image>() is Image image)
                line += $", alpha {image.color.a}";
            if (o.GetComponent<tk2dTextMesh>() is tk2dTextMesh mesh)
                line += $", text \"{mesh.text}\"";
            if (o.GetComponent<Rigidbody>() is Rigidbody body)
                line += $", isKinematic {body.isKinematic}";
            Console.WriteLine(line + $", scale {Format(o.transform.localScale)}");
        }
    }

    static string Format(Vector3 v)
    {
        // Up to two decimals with trailing zeros dropped, for example (0, -1.5, 0).
        return $"({v.x:0.##}, {v.y:0.##}, {v.z:0.##})";
    }

    /// <summary>The named scene's objects, as the scripts look them up; panels start off screen.</summary>
    static void Build(string scene)
    {
        if (scene == "0_MainMenu")
        {
            Make("Play", 0, -6);
            Make("MoreFun", -2.5f, -6);
            Make("RateUs", 2.5f, -6);
            // Dialog starts at x -10, off screen. The tests expect it to slide to (0, 0).
            Make("Dialog", -10, 0);
            Make("MainMenu").AddComponent<MainMenuEfftecs>();
        }
        else if (scene == "1_Levels")
        {
            for (int i = 1; i <= 8; i++)
            {
                Make("l" + i);
                // The x positions run -3, -1, 1, 3 and repeat, so L1 to L4 and L5 to L8 form two
                // rows of four. All start at y 6.
                Make("L" + i, (i - 1) % 4 * 2 - 3, 6);
            }
            // Loading starts inactive and is handed to LevelsScript as its loadingMenu.
            Make("LevelSelect").AddComponent<LevelsScript>().loadingMenu = Make("Loading", 0, 0, false);
        }
        else if (scene == "2_GamePlay")
        {
            // The Timer's text starts empty and stays so until the countdown writes it.
            Make("Timer").AddComponent<tk2dTextMesh>();
            Make("Pause", 3, 1.6f);
            foreach (string control in new[] { "Gas", "Brake", "Steering Wheel" })
                Make(control).AddComponent<Image>();
            foreach (string panel in new[] { "Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7", "Level8", "TimesUp", "LevelComplete", "Win" })
                Make(panel, 0, 10);
            Make("PauseMenu", -10, 0);
            Make("DeliveryPoint").AddComponent<Collider>();
            Make("ParkingPoint").AddComponent<Collider>();
            GameObject truck = Make("Truck");
            truck.AddComponent<Rigidbody>();
            // DeliveryPointScript sits on the Truck because "enter" sends OnTriggerEnter to the
            // Truck. The three animation objects it receives start inactive.
            DeliveryPointScript delivery = truck.AddComponent<DeliveryPointScript>();
            delivery.AgentAnim = Make("AgentAnim", 0, 0, false);
            delivery.CriminalAnim = Make("CriminalAnim", 0, 0, false);
            delivery.SecondCop = Make("SecondCop", 0, 0, false);
            // GamePlayScript lives on TimerBg at (0, 1.7). The tests expect TimerBg to return
            // there after it moves.
            GamePlayScript play = Make("TimerBg", 0, 1.7f).AddComponent<GamePlayScript>();
            play.Truck = truck;
            play.forward = Make("forward", 0, 0, false);
            play.reverse = Make("reverse", 0, 0, false);
            // LPlay1 to LPlay8 start inactive. Array index 0 holds LPlay1.
            play.LPlay = Enumerable.Range(1, 8).Select(i => Make("LPlay" + i, 0, 0, false)).ToArray();
        }
    }

    static GameObject Make(string name, float x = 0, float y = 0, bool active = true)
    {
        // The GameObject constructor registers each object in Engine.objects. The order of Make
        // calls is therefore the order in which tap, Show and Start visit them.
        GameObject made = new GameObject(name);
        made.transform.localPosition = new Vector3(x, y, 0);
        made.SetActive(active);
        return made;
    }
}
