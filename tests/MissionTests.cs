/*
 * Drives the GamePlay scene through the test host. Each test starts a level with Play, advances
 * simulated time with EngineHost.Run or Frame, and invokes scene methods by name through the
 * "call" command. It then checks scene objects, UI texts, component fields and PlayerPrefs. Keys
 * set before Play steer the level into saved-run branches, such as the gun picker or an already
 * seen cover panel. Call, Kill, State and PlayerZ wrap the common steps, and Complete runs one
 * mission end to end for the series checks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static FSMBehavior;

// The mission jobs (14-18, 22-28) through the example's GamePlay scene, and the rules they rest on.
public class MissionTests : GameTest
{
    /// <summary>
    /// An empty reply is the only accepted result, so any text the host returns for the call fails
    /// the test at once.
    /// </summary>
    static void Call(string line) { Assert.Equal("", Do("call " + line)); }
    /// <summary>
    /// Sends 100 damage to the zombie's _Body child; the tests rely on that killing every zombie
    /// they name, the boss included.
    /// </summary>
    static void Kill(string zombie) { Call(zombie + "_Body HitPointZombie.ApplyDamage 100"); }
    /// <summary>
    /// Idle versus Chase is how these tests see whether the level has alerted its enemies.
    /// </summary>
    static FSMState State(string zombie) { return Obj(zombie).GetComponent<FSMBehavior>().currentState; }
    /// <summary>
    /// Only z is read because the walks to cover are checked along z, e.g. 4 to 5 after the first
    /// walk from the spawn at (100, 0, 0).
    /// </summary>
    static float PlayerZ { get { return Obj("Player").transform.position.z; } }

    [Fact]
    public void LevelStartShowsItsLevelCountsEnemiesThenWalksAndAlerts()
    {
        // After 0.1 s of level 1 the manager has counted 4 enemies over 2 steps, 2 of them in the
        // current step 0.
        Play(1, 0.1f);
        uh_LevelManager lm = Find<uh_LevelManager>();
        Assert.Equal(new[] { 4, 2, 2 }, new[] { lm.totalEnemy, lm.totalLevelStep, lm.TotalEnemyForCurrentStep });
        // Only the played level's first enemy group is found; Level0 and the second group Enemies2
        // are not.
        Assert.Null(Obj("Level0"));
        Assert.NotNull(Obj("Enemies1"));
        Assert.Null(Obj("Enemies2"));
        Assert.Equal("4", Text("enemiesLeftText"));
        // The start event is numbered one above the level: level 1 sends MissionStart_02, and
        // level 4 below sends MissionStart_05.
        Assert.Equal("MissionStart_02", Find<AdsManager>().lastEvent);
        Assert.Equal(new Vector3(100, 0, 0), Obj("Player").transform.position);
        Assert.Null(Obj("bossHealthBar"));
        // At about 3 s the level's subtitle is up while the first zombie still idles.
        EngineHost.Run(3f);
        Assert.Equal("Strange ones in this part of town. Stay sharp.", Text("subtitleText"));
        Assert.NotNull(Obj("subtitle"));
        Assert.Equal(FSMState.Idle, State("L1S0_Zombie1"));
        // By about 5.2 s the zombie chases, the player has walked to z 4-5 and the subtitle is
        // gone.
        EngineHost.Run(2.1f);
        Assert.Equal(FSMState.Chase, State("L1S0_Zombie1"));
        Assert.InRange(PlayerZ, 4, 5);
        Assert.Null(Obj("subtitle"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BossLevelWalksAtOnceAndLevelZeroAlertsOnlyWithTheCoverMarker()
    {
        // The boss level shows its health bar and has the player moving within 0.5 s, unlike level
        // 1, which waits several seconds.
        Play(4, 0.5f);
        Assert.NotNull(Obj("bossHealthBar"));
        Assert.True(PlayerZ > 0.5f);
        Assert.Equal("MissionStart_05", Find<AdsManager>().lastEvent);
        // Without the Croucing_Open marker, level 0 keeps its zombies idle even after 6 s, because
        // its cover panel must be closed first.
        Play(0, 6f);
        Assert.Null(Obj("bossHealthBar"));
        Assert.Equal(FSMState.Idle, State("L0S0_Zombie1"));
        // With the marker stored, the same level alerts by 5.2 s with no cover panel and the HUD
        // shown.
        PlayerPrefs.SetString("Croucing_Open", "Set");
        Play(0, 5.2f);
        Assert.Equal(FSMState.Chase, State("L0S0_Zombie1"));
        Assert.Null(Obj("coverPanel"));
        Assert.NotNull(Obj("hud"));
    }

    [Fact]
    public void GunPickerSkipsOnFirstRunElseCountsDownAndStartsTheTimer()
    {
        // With no Level_Completed key the picker counts as a first run: no panel, MP5 chosen, and
        // the timer already shows 4:59 after 0.5 s.
        Play(-1, 0.5f);
        Assert.Null(Obj("GunSelectionPanel"));
        Assert.Equal("MP5", Find<GunSelectionScript>().currentSelectedGun);
        Assert.Equal("00:4:59", Text("GameTimerTxt"));

        // A completed level, two unlocked guns and stored MP5 time bring the picker up. Slot 0 is
        // unavailable, slot 1 offers the MP5 with its skin sprite, slot 2 is enabled, and the
        // timer stays blank.
        PlayerPrefs.SetString("Level_Completed", "true");
        PlayerPrefs.SetString("mp5", "unlocked");
        PlayerPrefs.SetString("m4", "unlocked");
        PlayerPrefs.SetString("MP5_Skin", "ApplySkin");
        PlayerPrefs.SetFloat("MP5_Time", 125);
        Play(-1, 1f);
        GunSelectionScript gs = Find<GunSelectionScript>();
        Assert.NotNull(Obj("GunSelectionPanel"));
        Assert.Equal("Select Gun", gs.Buttons[1].GetComponentInChildren<Text>().text);
        Assert.Equal("Not Available", gs.Buttons[0].GetComponentInChildren<Text>().text);
        Assert.False(gs.Buttons[0].interactable);
        Assert.True(gs.Buttons[2].interactable);
        Assert.Equal("MP5_Skin", gs.SpriteReference[1].sprite.name);
        Assert.Equal("Shotgun_Default", gs.SpriteReference[0].sprite.name);
        Assert.Equal("", Text("GameTimerTxt"));
        // Selecting a gun starts a countdown from 5 that ends with Let's Go; the timer starts only
        // when the panel closes about 2 s later.
        Call("GunSelection GunSelectionScript.SelectGun MP5");
        EngineHost.Run(0.5f);
        Assert.Equal("5", Text("LoadingCounter"));
        EngineHost.Run(5.2f);
        Assert.Equal("Let's Go", Text("LoadingCounter"));
        Assert.Equal("", Text("GameTimerTxt"));
        EngineHost.Run(2f);
        Assert.Null(Obj("GunSelectionPanel"));
        Assert.Equal("00:4:59", Text("GameTimerTxt"));
        // MP5_Time 125 formats as REMAINING 02:05 (2 min 5 s), and the unavailable label turns
        // lower case.
        Call("GunSelection GunSelectionScript.UpdateAllText");
        Assert.Equal("REMAINING 02:05", Text("MP5Text"));
        Assert.Equal("not available", gs.Buttons[0].GetComponentInChildren<Text>().text);
        // The unlocked M4 has no time left: it can no longer be picked.
        Assert.False(gs.Buttons[2].interactable);
    }

    [Fact]
    public void PickerTakesNotSetAsAFirstRun()
    {
        // The string NotSet counts like a missing key, so the picker is skipped and the timer
        // runs.
        PlayerPrefs.SetString("Level_Completed", "NotSet");
        Play(-1, 0.5f);
        Assert.Null(Obj("GunSelectionPanel"));
        Assert.Equal("00:4:59", Text("GameTimerTxt"));
    }

    [Fact]
    public void LevelStartLoadsTheSelectedGunAndChangeWeaponGoesToTheNext()
    {
        // Constants.currentSelectedGun is read at level start; value 3 makes the M4 current, and
        // every weapon in weaponOrder is granted.
        Constants.currentSelectedGun = 3;
        Play(-1, 1f);
        PlayerWeapons pw = Find<PlayerWeapons>();
        Assert.Equal("M4", pw.weaponOrder[pw.currentWeapon].name);
        Assert.True(pw.weaponOrder.All(w => w.GetComponent<WeaponBehavior>().haveWeapon));
        EngineHost.Run(1.5f);
        Assert.False(Find<InputControl>().selectWeap4Press);
        // InputControl.ChangeWeapon goes straight to slot 6, while the controller's ChangeWeapon
        // steps on from there to 4, so the next slot is not simply the index plus one.
        Call("Player InputControl.ChangeWeapon 6");
        EngineHost.Run(0.1f);
        Assert.Equal(6, pw.currentWeapon);
        Call("InGameController InGameController.ChangeWeapon");
        EngineHost.Run(0.1f);
        Assert.Equal(4, pw.currentWeapon);
    }

    [Fact]
    public void PlayerWalksToCoverWhereTheCoverPanelOpensOnceAndAlerts()
    {
        // At 3.5 s level 0 has no cover panel; by 5 s the player is at z 4-5, the panel is up, the
        // HUD is hidden and the zombie still idles.
        Play(0, 3.5f);
        Assert.Null(Obj("coverPanel"));
        EngineHost.Run(1.5f);
        Assert.NotNull(Obj("coverPanel"));
        Assert.InRange(PlayerZ, 4, 5);
        Assert.Null(Obj("hud"));
        Assert.Equal(FSMState.Idle, State("L0S0_Zombie1"));
        // Closing the panel stores Croucing_Open as Set, restores the HUD and alerts the zombies;
        // one more second shows that it does not reopen.
        Call("Player InputControl.CrouchPanelDisable");
        Assert.Null(Obj("coverPanel"));
        Assert.Equal("Set", PlayerPrefs.GetString("Croucing_Open"));
        Assert.NotNull(Obj("hud"));
        Assert.Equal(FSMState.Chase, State("L0S0_Zombie2"));
        EngineHost.Run(1f);
        Assert.Null(Obj("coverPanel"));
    }

    [Fact]
    public void ControlsSetTheFlagsThePlayerPackageReads()
    {
        // Two grenades let the grenade button survive the first throw below.
        PlayerPrefs.SetInt("Grenade", 2);
        Play(-1, 5f);
        InputControl input = Find<InputControl>();
        // A held Fire reads as a press on its first frame only and as a hold on every frame; the
        // Mouse X axis goes straight into lookX.
        Do("hold Fire");
        EngineHost.Frame(1 / 30f);
        Assert.True(input.fireHold && input.firePress);
        EngineHost.Frame(1 / 30f);
        Assert.True(input.fireHold && !input.firePress);
        Do("release Fire", "axis Mouse X 0.5");
        EngineHost.Frame(1 / 30f);
        Assert.False(input.fireHold);
        Assert.Equal(0.5f, input.lookX, 3);

        // A second Zooming while reloading leaves zoomHold set.
        Call("Player InputControl.Zooming");
        Assert.True(input.zoomHold);
        Find<Ironsights>().reloading = true;
        Call("Player InputControl.Zooming");
        Assert.True(input.zoomHold);
        Call("Player InputControl.CrouchAction");
        Assert.True(input.crouchHold);
        // Prone acts as a short press that clears itself within 0.1 s.
        Call("Player InputControl.Prone");
        Assert.True(input.proneHold);
        EngineHost.Run(0.1f);
        Assert.False(input.proneHold);
        // AutoFire toggles: the first call leaves auto-aim off with the shoot button shown, and
        // the second removes the button.
        Call("Player InputControl.AutoFire");
        Assert.False(input.isAutoAim);
        Assert.NotNull(Obj("ShootButton"));
        Call("Player InputControl.AutoFire");
        Assert.Null(Obj("ShootButton"));
        Call("Player InputControl.SwithcWeapon true");
        Call("Player InputControl.MoveFarward");
        Assert.True(input.selectNextPress && input.forwardHold);

        // RemoveAllWeapons after switching to slot 6 leaves currentWeapon at 6.
        Call("Player InputControl.GernadeFire true");
        Call("Player InputControl.ChangeWeapon 6");
        EngineHost.Run(0.1f);
        Call("Player InputControl.RemoveAllWeapons");
        Assert.Equal(6, Find<PlayerWeapons>().currentWeapon);
        // Each UpdateGrenadeText spends one grenade. 2 becomes 1 with the button kept; the next
        // call empties it, removes the button, clears grenadeHold and switches to slot 2 within
        // 0.1 s.
        Call("Player InputControl.UpdateGrenadeText");
        Assert.Equal(1, PlayerPrefs.GetInt("Grenade"));
        Assert.NotNull(Obj("grenadeButton"));
        Assert.True(input.grenadeHold);
        Call("Player InputControl.UpdateGrenadeText");
        EngineHost.Run(0.1f);
        Assert.Null(Obj("grenadeButton"));
        Assert.False(input.grenadeHold);
        Assert.Equal(2, Find<PlayerWeapons>().currentWeapon);
    }

    [Fact]
    public void ClearedStepOpensTheNextCoverAndAllDeadCompletesTheMission()
    {
        // Killing one of level 2's two step-0 zombies leaves 1 in the step. The second kill clears
        // the step, hides the HUD and, on a first visit, sets FirstTimeHere so a guide popup
        // follows about a second later.
        Play(2, 5.5f);
        Kill("L2S0_Zombie1");
        Assert.Equal(1, Find<uh_LevelManager>().TotalEnemyForCurrentStep);
        Kill("L2S0_Zombie2");
        Assert.Null(Obj("hud"));
        Assert.Equal("true", PlayerPrefs.GetString("FirstTimeHere"));
        EngineHost.Run(1.1f);
        Assert.NotNull(Obj("guidePopup"));
        // Continue restores the HUD and the next-cover marker. StartNextStep then closes the popup
        // and activates Enemies2, and the player walks to z 24-25 within 6.5 s.
        Call("LevelManager uh_LevelManager.NextStepPopupContinue");
        Assert.NotNull(Obj("hud"));
        Assert.NotNull(Obj("nxtCover"));
        Call("LevelManager uh_LevelManager.StartNextStep");
        Assert.Null(Obj("guidePopup"));
        Assert.NotNull(Obj("Enemies2"));
        EngineHost.Run(6.5f);
        Assert.InRange(PlayerZ, 24, 25);
        // With all enemies dead the complete sound plays at once. The status popup is shown only
        // between 2.9 and 5.1 s, its message follows, and Main loads about 12 s after the last
        // kill.
        Kill("L2S1_Zombie1");
        Kill("L2S1_Zombie2");
        Assert.Contains(Find<GameManager>().GetComponent<AudioSource>().played, c => c.name == "completeSound");
        EngineHost.Run(2.9f);
        Assert.Null(Obj("MissionStatusPopUp"));
        EngineHost.Run(2.2f);
        Assert.Equal("Mission Complete", Text("LevelStatusText"));
        Assert.Equal("true", PlayerPrefs.GetString("Level_Completed"));
        Assert.Equal("GameUp", PlayerPrefs.GetString("GameStatus"));
        EngineHost.Run(3f);
        Assert.Equal("Great shooting! Lets get you loaded up for what's coming up next!", Text("LevelStatusMsg"));
        EngineHost.Run(4f);
        Assert.Equal("Main", EngineHost.LoadedScene);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StepCountsOpenTheNextCoverAndCompletionCountsEveryDeath()
    {
        // Setting FirstTimeHere beforehand skips the guide popup, so clearing step 0 shows the
        // next cover straight away with the HUD kept.
        PlayerPrefs.SetString("FirstTimeHere", "true");
        Play(4, 3f);
        uh_LevelManager lm = Find<uh_LevelManager>();
        // The boss level counts 3 enemies in 2 steps: 2 zombies in step 0, then the boss alone.
        Assert.Equal(new[] { 3, 2, 2 }, new[] { lm.totalEnemy, lm.totalLevelStep, lm.TotalEnemyForCurrentStep });
        // Both texts count enemies left in the whole level, not the step: 3 minus 1 gives 2.
        Kill("L4S0_Zombie1");
        Assert.Null(Obj("nxtCover"));
        Assert.Equal("2", Text("enemiesLeftText"));
        Assert.Equal("2 Enemies left", Text("progressTxt"));
        Kill("L4S0_Zombie2");
        Assert.NotNull(Obj("nxtCover"));
        Assert.NotNull(Obj("hud"));
        Call("LevelManager uh_LevelManager.StartNextStep");
        Assert.Null(Obj("nxtCover"));
        Assert.Equal(1, lm.TotalEnemyForCurrentStep);
        // The boss kill makes 3 deaths, removes the boss bar, shows 0 left and stores XPReward 90.
        Kill("L4S1_BossZombie1");
        Assert.Equal(3, lm.totalEnemyDie);
        Assert.Null(Obj("bossHealthBar"));
        Assert.Equal("0 Enemies left", Text("progressTxt"));
        Assert.Equal(90, PlayerPrefs.GetInt("XPReward"));
    }

    [Fact]
    public void TimeUpOrDeathEndsTheMissionAndTheNextMissionCountsAgain()
    {
        // In the Daily series a timer set to 2.2 s ends the game within 1.5 s as GameOver and
        // marks the daily mission NotDone. The failure texts follow, and Main loads about 8 s
        // after the end.
        PlayerPrefs.SetString("GPSeries", "Daily");
        Play(0, 0.5f);
        Find<GamePlayController>().time = 2.2f;
        EngineHost.Run(1.5f);
        Assert.Equal("GameOver", PlayerPrefs.GetString("GameStatus"));
        Assert.Equal("NotDone", PlayerPrefs.GetString("DailyMission"));
        EngineHost.Run(5f);
        Assert.Equal("Game Over", Text("LevelStatusText"));
        Assert.Equal("You have failed to complete the mission \n be sharp next time", Text("LevelStatusMsg"));
        EngineHost.Run(1.5f);
        Assert.Equal("Main", EngineHost.LoadedScene);

        // GameStatus is reset to NONE before the replay. Death by 100 damage gives the same Game
        // Over, and the timer stays at 4:59 afterwards, so death stops it.
        PlayerPrefs.SetString("GameStatus", "NONE");
        Play(0, 0.5f);
        Assert.Equal("00:4:59", Text("GameTimerTxt"));
        Find<FPSPlayer>().ApplyDamage(100);
        EngineHost.Run(2.5f);
        Assert.Equal("Game Over", Text("LevelStatusText"));
        Assert.Equal("GameOver", PlayerPrefs.GetString("GameStatus"));
        EngineHost.Run(1f);
        Assert.Equal("00:4:59", Text("GameTimerTxt"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TimerShowsHoursTotalMinutesAndSecondsAndEndsUnderOneSecond()
    {
        // The timer shows hours, total minutes and two-digit seconds: 3725.5 s is 1 hour, 62 whole
        // minutes and 5 s, giving 01:62:05, and 125.5 gives 00:2:05.
        Play(-1, 0.1f);
        GamePlayController gp = Find<GamePlayController>();
        gp.time = 3725.5f;
        EngineHost.Frame(1 / 30f);
        Assert.Equal("01:62:05", Text("GameTimerTxt"));
        gp.time = 125.5f;
        EngineHost.Frame(1 / 30f);
        Assert.Equal("00:2:05", Text("GameTimerTxt"));
        // At 1.2 s there is still no GameStatus; within 0.3 s more the time drops under one
        // second, shows 00:0:00 and stores GameOver.
        gp.time = 1.2f;
        EngineHost.Frame(1 / 30f);
        Assert.Equal("00:0:01", Text("GameTimerTxt"));
        Assert.False(PlayerPrefs.HasKey("GameStatus"));
        EngineHost.Run(0.3f);
        Assert.Equal("00:0:00", Text("GameTimerTxt"));
        Assert.Equal("GameOver", PlayerPrefs.GetString("GameStatus"));
    }

    // Completes a mission of that series with its stored _Level/_LevelComp; returns the new _LevelComp.
    static int Complete(string series, int level, int comp)
    {
        // The season S1 and the series name prefix the keys, e.g. S1Daily_Level; the 7 s run lets
        // the completion sequence finish before _LevelComp is read.
        PlayerPrefs.SetString("GPSeason", "S1");
        PlayerPrefs.SetString("GPSeries", series);
        PlayerPrefs.SetInt("S1" + series + "_Level", level);
        PlayerPrefs.SetInt("S1" + series + "_LevelComp", comp);
        Play(-1, 0.1f);
        Call("GamePlayController GamePlayController.LevelCompleted");
        EngineHost.Run(7f);
        return PlayerPrefs.GetInt("S1" + series + "_LevelComp");
    }

    [Fact]
    public void CompletionAdvancesOnlyTheNewestLevelOfEachSeriesBelowItsCap()
    {
        // Daily 3/4 advances to 5, marks the mission Done with 86400 s remaining and sets
        // Level_Completed, but not Level2_Completed.
        Assert.Equal(5, Complete("Daily", 3, 4));
        Assert.Equal("Done", PlayerPrefs.GetString("DailyMission"));
        Assert.Equal(86400f, PlayerPrefs.GetFloat("DailyMissionRemainingTime"));
        Assert.Equal("true", PlayerPrefs.GetString("Level_Completed"));
        Assert.False(PlayerPrefs.HasKey("Level2_Completed"));
        // Daily 2/4 keeps 4 and sets Level2_Completed; Daily 5/7 returns 2.
        Assert.Equal(4, Complete("Daily", 2, 4));
        Assert.Equal("true", PlayerPrefs.GetString("Level2_Completed"));
        Assert.Equal(2, Complete("Daily", 5, 7));
        // Support 9/10 advances to 11 and adds a game contract; Support 10/11 returns 2; Third
        // 19/20 gives 21, while Primary 20/21 stays at 21.
        Assert.Equal(11, Complete("Support", 9, 10));
        Assert.Equal(1, PlayerPrefs.GetInt("GameContracts"));
        Assert.Equal(2, Complete("Support", 10, 11));
        Assert.Equal(21, Complete("Third", 19, 20));
        Assert.Equal(21, Complete("Primary", 20, 21));
    }

    [Fact]
    public void PauseStopsTheTimerAndReplayOrMainGoThroughLoading()
    {
        // With Timer stored as 300, pausing sets timeScale to 0 and puts the pause menu under
        // Canvas, and 2 s of running leave the timer text unchanged.
        PlayerPrefs.SetFloat("Timer", 300);
        Play(-1, 2f);
        Call("GamePlayController GamePlayController.Hud pause");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Canvas", Obj("PauseMenu").transform.parent.name);
        string shown = Text("GameTimerTxt");
        EngineHost.Run(2f);
        Assert.Equal(shown, Text("GameTimerTxt"));
        // Replay shows Loading..., reloads GamePlay with timeScale back at 1, and raises Timer
        // from 300 to just over 302, about the 2 s run before the pause.
        Call("GamePlayController GamePlayController.pauseButtonsAction replay");
        Assert.NotNull(Obj("Loading..."));
        EngineHost.Run(0.1f);
        Assert.Equal("GamePlay", EngineHost.LoadedScene);
        Assert.Equal(1, Time.timeScale);
        Assert.InRange(PlayerPrefs.GetFloat("Timer"), 302, 302.1f);
        Call("GamePlayController GamePlayController.Hud pause");
        // Main stores GameStatus NONE before the Main scene loads and resets timeScale to 1.
        Call("GamePlayController GamePlayController.pauseButtonsAction main");
        Assert.Equal("NONE", PlayerPrefs.GetString("GameStatus"));
        EngineHost.Run(0.1f);
        Assert.Equal("Main", EngineHost.LoadedScene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HealthPopupShowsOnceAndArmourComesFromStoreOrVideo()
    {
        // The health popup stops time. Its video after 70 damage restores hitPoints to 200 and
        // closes it, and a second ShowHealthPopup shows nothing, so it appears once.
        Play(-1, 0.5f);
        Call("GamePlayController GamePlayController.ShowHealthPopup");
        Assert.NotNull(Obj("healthPopup"));
        Assert.Equal(0, Time.timeScale);
        Find<FPSPlayer>().ApplyDamage(70);
        Call("GamePlayController GamePlayController.watchVideoOnClick");
        Assert.Equal(200, Find<FPSPlayer>().hitPoints);
        Assert.Null(Obj("healthPopup"));
        Call("GamePlayController GamePlayController.ShowHealthPopup");
        Assert.Null(Obj("healthPopup"));
        Assert.Equal(1, Time.timeScale);

        // ApplyArmor with none owned opens the armour popup. The ad grants one, and the next
        // ApplyArmor spends it, sets Constants.isArmorActive and shows 100%.
        Call("GamePlayController GamePlayController.ApplyArmor");
        Assert.NotNull(Obj("armorPopup"));
        Assert.Equal(0, Time.timeScale);
        Call("GamePlayController GamePlayController.GetArmorViaAd");
        Assert.Equal(1, PlayerPrefs.GetInt("Armor"));
        Assert.Null(Obj("armorPopup"));
        Assert.Equal("1", Text("armorValueText"));
        Call("GamePlayController GamePlayController.ApplyArmor");
        Assert.Equal(0, PlayerPrefs.GetInt("Armor"));
        Assert.True(Constants.isArmorActive);
        Assert.Equal("100%", Text("armorRemainingText"));
        Assert.Equal(1, Time.timeScale);

        // Without a rewarded video the ad path opens noAdPopup; its watch button then flashes
        // noCashEffect for about 2 s.
        Find<AdsManager>().rewardedVideoAvailable = false;
        Call("GamePlayController GamePlayController.GetArmorViaAd");
        Assert.NotNull(Obj("noAdPopup"));
        Call("GamePlayController GamePlayController.watchVideoOnClick");
        Assert.NotNull(Obj("noCashEffect"));
        EngineHost.Run(2.1f);
        Assert.Null(Obj("noCashEffect"));
    }

    [Fact]
    public void ScoreHitAndEnemyTextsShowWhatTheyAreGiven()
    {
        Play(-1, 0.1f);
        GamePlayController gp = Find<GamePlayController>();
        // The hit text fades to full, then back to 0 within about 2 s.
        Call("GamePlayController GamePlayController.getHitPoint Body");
        Assert.Equal("Body Shot", Text("hitText"));
        Assert.Equal(1, gp.hitText.crossFadeTarget);
        EngineHost.Run(2.1f);
        Assert.Equal(0, gp.hitText.crossFadeTarget);
        // addScoreBonus adds its first argument to the shown score and to PlayerGameScore: 20 + 20
        // = 40.
        gp.addScoreBonus(20, 5);
        gp.addScoreBonus(20, 5);
        Assert.Equal("40", Text("scoreTxt"));
        Assert.Equal(40, PlayerPrefs.GetInt("PlayerGameScore"));
        // addBonus 10 stores 20 as LevelBonus.
        Call("GamePlayController GamePlayController.addBonus 10");
        Assert.Equal(20, PlayerPrefs.GetInt("LevelBonus"));
        Call("GamePlayController GamePlayController.UpdatePressText 3");
        Assert.Equal("3 Enemies left", Text("progressTxt"));
        // The grenade text reads GrenadeCount; at 0 the grenade button is removed.
        PlayerPrefs.SetInt("GrenadeCount", 2);
        Call("GamePlayController GamePlayController.UpdateGrenateText");
        Assert.Equal("2 Grenade", Text("GrenateText"));
        PlayerPrefs.SetInt("GrenadeCount", 0);
        Call("GamePlayController GamePlayController.UpdateGrenateText");
        Assert.Null(Obj("GrenateButton"));
    }

    [Fact]
    public void RandomSpawnPutsTheSwitcherAtOneOfItsPoints()
    {
        Play(-1, 0.1f);
        PlayerPositionSwitcher sw = Find<PlayerPositionSwitcher>();
        // Both the position and the local rotation must match the same point.
        Assert.Contains(sw.randomPoints, p => p.position == sw.transform.position && p.localEulerAngles == sw.transform.localEulerAngles);
    }

    [Fact]
    public void SceneSingletonIsTheLoadedScenesInstance()
    {
        // Instance is the component of the loaded scene; after a reload it is the new scene's
        // component, not the first one.
        Play(-1, 0.1f);
        GameControllerSingleton first = GameControllerSingleton.Instance;
        Assert.Same(Obj("GameControllerSingleton").GetComponent<GameControllerSingleton>(), first);
        Play(-1, 0.1f);
        Assert.NotSame(first, GameControllerSingleton.Instance);
        Assert.Same(Find<GameControllerSingleton>(), GameControllerSingleton.Instance);
    }
}
