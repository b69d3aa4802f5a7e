/*
 * Drives the game through Program.Start and Program.Run exactly as typed commands would, then
 * checks positions, alpha, timer text, saved ints and GameManager flags after timed waits. xUnit
 * creates a new instance per test, so the constructor resets the static state the scenes read,
 * sends console output into a log and loads the main menu. Ad and store calls are checked by the
 * lines they log. Play and Drive chain taps and waits to reach a level at a given stage.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the host does, types the host's commands and reads the loaded scene.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything written through Console, Debug.Log included, for this test only.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // A first run: nothing saved, time and sound running.
        PlayerPrefs.SetInt("Level", 0);
        PlayerPrefs.SetInt("levelConditions", 0);
        Time.timeScale = 1;
        AudioListener.pause = false;
        Engine.Quitting = false;
        // Redirected before Start, so lines logged by the first scene's Start are captured too.
        Console.SetOut(log);
        // Loading 0_MainMenu also clears the objects and coroutines the previous test left behind.
        Program.Start();
    }

    static void Type(params string[] commands)
    {
        foreach (string command in commands)
            Program.Run(command);
    }

    static Vector3 At(string name)
    {
        // Find returns active objects only, so asking for an inactive one throws
        // NullReferenceException.
        return GameObject.Find(name).transform.localPosition;
    }

    static void AssertAt(string name, float x, float y)
    {
        // Tolerance 0.001 on x and y; z is not checked.
        Assert.Equal(x, At(name).x, 0.001);
        Assert.Equal(y, At(name).y, 0.001);
    }

    static float Alpha(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Image>().color.a;
    }

    /// <summary>
    /// The truck counts as held still while its Rigidbody is kinematic.
    /// </summary>
    static bool Frozen => GameObject.Find("Truck").GetComponent<Rigidbody>().isKinematic;
    static string Timer => GameObject.Find("Timer").GetComponent<tk2dTextMesh>().text;
    static GameManager Game => GameManager.Instance;

    static void Play(int level, int unlocked)
    {
        // Saves how many levels are unlocked before the level screen reads it. Each "wait 0.1" (6
        // frames) lets the scene load that is pending finish at the end of a frame.
        PlayerPrefs.SetInt("Level", unlocked);
        Type("tap btnPlay", "wait 0.1", "tap btnLevel " + level, "wait 0.1");
    }

    /// <summary>Into the level, past its intro panel, with the countdown just started.</summary>
    static void Drive(int level, int unlocked = 8)
    {
        Play(level, unlocked);
        // 2.6 s lets the intro panel arrive. 2.05 s after OK the countdown has started; at 1.9 s
        // the timer is still empty.
        Type("wait 2.6", "tap btnOk", "wait 2.05");
    }

    [Fact]
    public void MainMenuSlidesInThenPulses()
    {
        // After 2.25 s the three buttons have risen from y -6 to -1.5.
        Type("wait 2.25");
        AssertAt("Play", 0, -1.5f);
        AssertAt("MoreFun", -2.5f, -1.5f);
        AssertAt("RateUs", 2.5f, -1.5f);
        // Two seconds later the side buttons are at scale 0.8, and two more bring them back to 1,
        // as a ping-pong loop does.
        Type("wait 2");
        Assert.Equal(0.8, GameObject.Find("MoreFun").transform.localScale.x, 0.01);
        Assert.Equal(0.8, GameObject.Find("RateUs").transform.localScale.x, 0.01);
        Type("wait 2");
        Assert.Equal(1, GameObject.Find("RateUs").transform.localScale.x, 0.01);
    }

    [Fact]
    public void PlayOpensLevelSelectAndStoreButtonsReachTheStore()
    {
        // The store buttons log before Play is tapped. The wait then runs the scene load that Play
        // left pending.
        Type("tap btnFun", "tap btnRateUs", "tap btnPlay", "wait 0.1");
        Assert.Contains("TsAdsManager.LoadMoreFun", log.ToString());
        Assert.Contains("TsAdsManager.RateUs", log.ToString());
        Assert.Equal("1_Levels", Engine.Scene);
    }

    [Fact]
    public void QuitDialogBlocksTheMenuUntilNoAndYesQuits()
    {
        // Escape brings the dialog in, and 3 s lets it arrive at the centre.
        Type("key escape", "wait 3");
        AssertAt("Dialog", 0, 0);
        // While the dialog shows, the menu buttons do nothing: no TsAdsManager line is logged and
        // the scene stays.
        Type("tap btnFun", "tap btnRateUs", "tap btnPlay", "wait 0.1");
        Assert.DoesNotContain("TsAdsManager", log.ToString());
        Assert.Equal("0_MainMenu", Engine.Scene);

        // No slides the dialog out over 2.4 s, after which MoreFun works again.
        Type("tap btnNo", "wait 2.4", "tap btnFun");
        AssertAt("Dialog", -10, 0);
        Assert.Contains("TsAdsManager.LoadMoreFun", log.ToString());

        Type("key escape", "tap btnYes");
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void NoRightAfterBackReplacesTheDialogsSlide()
    {
        // No comes one frame after Escape, while the dialog is still sliding in. iTween.Launch
        // replaces the running move, so the dialog ends back at x -10.
        Type("key escape", "tap btnNo", "wait 3");
        AssertAt("Dialog", -10, 0);
    }

    [Fact]
    public void LevelSelectUnlocksLevelOneOnFirstRunAndDropsTheButtons()
    {
        Type("tap btnPlay", "wait 0.1");
        // On a first run the level screen's Start raises Level from 0 to 1. Here l1 is inactive
        // and l2 active.
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Assert.Null(GameObject.Find("l1"));
        Assert.NotNull(GameObject.Find("l2"));

        // 1.43 s in: L1 and L5 (delay 0.4 s) have landed, L2 (delay 0.6 s) has not.
        Type("wait 1.35");
        AssertAt("L1", -3, 0.84f);
        AssertAt("L5", -3, -0.78f);
        Assert.NotEqual(0.84f, At("L2").y, 0.01);
        // One more second lands L4 and L8, the last buttons in each row.
        Type("wait 1");
        AssertAt("L4", 3, 0.84f);
        AssertAt("L8", 3, -0.78f);
    }

    [Fact]
    public void UnlockedLevelShowsLoadingAndLoadsGameplay()
    {
        // One frame after the load: LevelsScript's Start has already unlocked level 1.
        Type("tap btnPlay", "wait 0.02", "tap btnLevel 1");
        // The chosen level is saved as levelConditions, Loading appears and an interstitial is
        // logged, all before the next frame.
        Assert.Equal(1, PlayerPrefs.GetInt("levelConditions"));
        Assert.NotNull(GameObject.Find("Loading"));
        Assert.Contains("TsAdsManager.ShowAdmobInterstitial", log.ToString());
        // One frame runs the load of 2_GamePlay.
        Type("wait 0.02");
        Assert.Equal("2_GamePlay", Engine.Scene);
    }

    [Fact]
    public void LockedLevelIsRefusedAndBackReturnsToMenu()
    {
        // With only level 1 unlocked, tapping level 2 leaves the scene, levelConditions and
        // Loading unchanged.
        Type("tap btnPlay", "wait 0.1", "tap btnLevel 2", "wait 0.1");
        Assert.Equal("1_Levels", Engine.Scene);
        Assert.Equal(0, PlayerPrefs.GetInt("levelConditions"));
        Assert.Null(GameObject.Find("Loading"));

        // A single "key" frame is enough here because the load it triggers runs at the end of that
        // same frame.
        Type("key escape");
        Assert.Equal("0_MainMenu", Engine.Scene);
    }

    [Theory]
    [InlineData(1, "01:59", 214.56f, "DeliveryPoint", -155.52f, "reverse")]
    [InlineData(2, "02:19", 87.59f, "DeliveryPoint", 200.2f, "reverse")]
    [InlineData(3, "02:29", 348.79f, "ParkingPoint", -155.52f, "reverse")]
    [InlineData(4, "02:19", -866.28f, "DeliveryPoint", -173.90f, "forward")]
    [InlineData(5, "02:49", -43.70f, "DeliveryPoint", 411.16f, "forward")]
    [InlineData(6, "02:59", 426.25f, "DeliveryPoint", 23.94f, "reverse")]
    [InlineData(7, "01:29", -27.00f, "DeliveryPoint", -591.8f, "reverse")]
    [InlineData(8, "05:19", 110.10f, "ParkingPoint", 106.21f, "reverse")]
    public void LevelStartsWithItsOwnSetUp(int level, string countdown, float truckX, string marker, float markerX, string hint)
    {
        Play(level, 8);
        // Exact float equality: positions are checked straight against the values placed for each
        // level.
        Assert.Equal(truckX, At("Truck").x);
        Assert.Equal(markerX, At(marker).x);
        Assert.NotNull(GameObject.Find(hint));
        Assert.Null(GameObject.Find(hint == "forward" ? "reverse" : "forward"));
        Assert.NotNull(GameObject.Find("LPlay" + level));
        // Only levels 3 and 8, the parking levels, start with arrowFollow set.
        Assert.Equal(level == 3 || level == 8, Game.arrowFollow);
        // Until OK is tapped, the truck is held and the Gas control is hidden at alpha 0.
        Assert.True(Frozen);
        Assert.Equal(0, Alpha("Gas"));

        Type("wait 2.6");
        AssertAt("Level" + level, 0, 0);
        // While the intro panel shows, TimerBg and Pause move up to y 4.
        AssertAt("TimerBg", 0, 4);
        AssertAt("Pause", 3, 4);
        Type("tap btnOk", "wait 2.05");
        Assert.Equal(countdown, Timer);
    }

    [Fact]
    public void OkSlidesThePanelAwayThenStartsTheCountdown()
    {
        Play(1, 1);
        // 1.9 s after OK the truck is still held and the timer is still empty.
        Type("wait 2.6", "tap btnOk", "wait 1.9");
        Assert.True(Frozen);
        Assert.Equal("", Timer);

        // By 2.05 s the panel is back at y 10, the timer shows 01:59, the truck is free and all
        // three controls show at alpha 1.
        Type("wait 0.15");
        AssertAt("Level1", 0, 10);
        Assert.Equal("01:59", Timer);
        Assert.False(Frozen);
        Assert.Equal(1, Alpha("Gas"));
        Assert.Equal(1, Alpha("Brake"));
        Assert.Equal(1, Alpha("Steering Wheel"));
        // A second later TimerBg and Pause are back at the positions Build gave them.
        Type("wait 1");
        AssertAt("TimerBg", 0, 1.7f);
        AssertAt("Pause", 3, 1.6f);
    }

    [Fact]
    public void TimeRunningOutEndsTheLevelAndADeliveryAfterIsNoWin()
    {
        Drive(7, 7);
        // Level 7 counts down from 01:29, so after 88 s time is not yet up, and after 89.5 s it
        // is.
        Type("wait 88");
        Assert.False(Game.gameover);
        Type("wait 1.5");
        Assert.True(Game.gameover);
        Assert.True(Frozen);
        Assert.True(AudioListener.pause);
        Assert.Equal(0, Alpha("Gas"));
        // The game stops at once, but timeScale only drops to 0 after 2.5 s more, once the TimesUp
        // panel has arrived.
        Assert.Equal(1, Time.timeScale);

        Type("wait 2.5");
        Assert.Equal(0, Time.timeScale);
        AssertAt("TimesUp", 0, 0);
        // A delivery after time is up neither wins nor unlocks level 8.
        Type("enter DeliveryPoint");
        Assert.False(Game.win);
        Assert.Equal(7, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void PauseFreezesTheGameAndResumeRestoresIt()
    {
        Drive(1);
        // After 2.7 s the pause menu is in place but timeScale is still 1. It drops to 0 within
        // the next 0.1 s.
        Type("tap btnPause", "wait 2.7");
        Assert.Equal(0, Alpha("Gas"));
        Assert.True(AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
        AssertAt("PauseMenu", 0, 0);
        Type("wait 0.1");
        Assert.Equal(0, Time.timeScale);
        string frozen = Timer;
        // At timeScale 0 every frame's deltaTime is 0, so the countdown text stays frozen.
        Type("wait 5");
        Assert.Equal(frozen, Timer);

        // Resume restores time and sound at once. The menu then needs 2.05 s to slide out.
        Type("tap btnResume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Type("wait 2.05");
        AssertAt("PauseMenu", -10, 0);
        Assert.Equal(1, Alpha("Gas"));
        Type("wait 1");
        AssertAt("TimerBg", 0, 1.7f);
        Assert.NotEqual(frozen, Timer);

        // Resumed before the pause's freeze was due: time keeps running.
        Type("tap btnPause", "wait 1", "tap btnResume", "wait 3");
        Assert.Equal(1, Time.timeScale);
        AssertAt("PauseMenu", -10, 0);
    }

    [Fact]
    public void MenuReplayNextLevelAndBackLeaveTheLevel()
    {
        Play(2, 8);
        // Time and sound are set by hand so the test can check that Menu restores both.
        Time.timeScale = 0;
        AudioListener.pause = true;
        Type("tap btnMenu", "wait 0.1");
        Assert.Equal("0_MainMenu", Engine.Scene);
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);

        Play(2, 8);
        log.GetStringBuilder().Clear();
        GameObject truck = GameObject.Find("Truck");
        // Replay logs a Unity ad and rebuilds the scene: a new Truck object, but the same level.
        Type("tap btnReplay", "wait 0.1");
        Assert.Contains("TsAdsManager.ShowUnityAd", log.ToString());
        Assert.Equal("2_GamePlay", Engine.Scene);
        Assert.NotSame(truck, GameObject.Find("Truck"));
        Assert.NotNull(GameObject.Find("LPlay2"));

        // Next Level logs Chartboost and raises levelConditions from 2 to 3.
        Type("tap btnNextLevel", "wait 0.1");
        Assert.Contains("TsAdsManager.ShowChartboost", log.ToString());
        Assert.Equal(3, PlayerPrefs.GetInt("levelConditions"));
        Assert.NotNull(GameObject.Find("LPlay3"));

        // Escape during play goes back to level select.
        Type("key escape");
        Assert.Equal("1_Levels", Engine.Scene);
    }

    [Theory]
    [InlineData(1, "AgentAnim", 5, "LevelComplete")]
    [InlineData(2, "CriminalAnim", 3, "LevelComplete")]
    [InlineData(6, null, 0.5, "LevelComplete")]
    [InlineData(8, "CriminalAnim", 3, "Win")]
    public void DeliveryWinsShowsTheAnimationThenThePanel(int level, string animation, double seconds, string panel)
    {
        // Playing the newest unlocked level, so a win raises Level by one, capped at 8.
        Drive(level, level);
        Type("enter DeliveryPoint");
        Assert.True(Game.win);
        Assert.True(Frozen);
        Assert.Equal(0, Alpha("Gas"));
        Assert.Equal(Math.Min(level + 1, 8), PlayerPrefs.GetInt("Level"));

        // Just before the animation is due to end, only the named one is active. Level 6 shows
        // none.
        Type(FormattableString.Invariant($"wait {seconds - 0.1}"));
        Assert.Equal(animation == "AgentAnim", GameObject.Find("AgentAnim") != null);
        Assert.Equal(animation == "CriminalAnim", GameObject.Find("CriminalAnim") != null);
        // Both are gone 0.2 s later, and 2.6 s after that the panel is centred.
        Type("wait 0.2");
        Assert.Null(GameObject.Find("AgentAnim"));
        Assert.Null(GameObject.Find("CriminalAnim"));
        Type("wait 2.6");
        AssertAt(panel, 0, 0);
    }

    [Fact]
    public void ReplayingAnEarlierLevelUnlocksNothing()
    {
        // A win on level 1 with 3 unlocked leaves Level at 3.
        Drive(1, 3);
        Type("enter DeliveryPoint");
        Assert.True(Game.win);
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
    }

    [Theory]
    [InlineData(3, -254.1f)]
    [InlineData(8, -279.45f)]
    public void ParkingStopHoldsTheTruckThenPlacesTheDeliveryPoint(int level, float deliveryX)
    {
        Drive(level);
        // Reaching the parking point clears arrowFollow, holds the truck, hides the wheel and
        // shows AgentAnim.
        Type("enter ParkingPoint");
        Assert.False(Game.arrowFollow);
        Assert.True(Frozen);
        Assert.Equal(0, Alpha("Steering Wheel"));
        Assert.NotNull(GameObject.Find("AgentAnim"));

        // The stop lasts between 4.9 and 5.1 s. After it, the DeliveryPoint moves to the level's x
        // and the ParkingPoint to x -1769.
        Type("wait 4.9");
        Assert.True(Frozen);
        Type("wait 0.2");
        Assert.Null(GameObject.Find("AgentAnim"));
        Assert.False(Frozen);
        Assert.Equal(1, Alpha("Steering Wheel"));
        Assert.Equal(deliveryX, At("DeliveryPoint").x);
        Assert.Equal(-1769, At("ParkingPoint").x);
    }

    [Fact]
    public void ParkingPointStopsNothingOnOtherLevels()
    {
        Drive(2);
        // On a level without parking, the ParkingPoint neither holds the truck nor hides a
        // control.
        Type("enter ParkingPoint");
        Assert.False(Frozen);
        Assert.Equal(1, Alpha("Gas"));
        Assert.Null(GameObject.Find("AgentAnim"));
    }
}
