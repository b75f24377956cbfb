/*
 * Reloads the MainMenu scene through Menu and checks PlayerPrefs values, UI Text, CanvasGroup
 * alpha and Button interactable state. PlayerPrefs is emptied only when a test begins, not on each
 * Menu call. A test can therefore set keys between loads to act out a returning player, a finished
 * level or the passing of time. Some tests reach non-public members by reflection to read a
 * private delegate or to give a paid purchase result.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Menu jobs 3-9 and 13 through the example's MainMenu scene.
public class MenuTests : GameTest
{
    /// <summary>
    /// Daily bonus buttons are named Day1 to Day7, and only an interactable one can be claimed.
    /// </summary>
    static bool Clickable(int day) { return Obj("Day" + day).GetComponent<Button>().interactable; }
    /// <summary>
    /// An alpha of 1 means the page is shown and 0 means it is hidden.
    /// </summary>
    static float Alpha(string page) { return Obj(page).GetComponent<CanvasGroup>().alpha; }

    [Fact]
    public void FreshStartShowsDefaultsHeaderAndDailyBonus()
    {
        // Both flags are set before loading so the test can check that the menu shows both popups
        // and then clears the flags.
        GamePlayController.isRateusPopop = true;
        GamePlayController.isShowRemoveAds = true;
        Menu();
        // A fresh start gives 1000 cash and 10 energy.
        Assert.Equal(1000, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal(10, PlayerPrefs.GetInt("curr_energy"));
        Assert.Equal("1000", Text("cashTxt"));
        Assert.Equal("100", Text("goldTxt"));
        Assert.Equal("0/100", Text("xpText"));
        Assert.Equal("1", Text("lvlTxt"));
        Assert.Equal("0", Text("scoreTxt"));
        // On a fresh start the header title is not empty and is none of the page titles used in
        // this class.
        Assert.DoesNotContain(Text("UserName"), new[] { "", "Weapon Loadout", "Skin Store", "Mission Selection" });
        Assert.Equal(1f, Alpha("MainMenu"));
        Assert.Equal("X700", Obj("Day7").transform.GetChild(1).GetComponent<Text>().text);
        Assert.True(Clickable(1));
        for (int d = 2; d <= 7; d++) Assert.False(Clickable(d));
        Assert.True(Find<AdsManager>().rateUsShown && Find<AdsManager>().removeAdsShown);
        Assert.False(GamePlayController.isRateusPopop || GamePlayController.isShowRemoveAds);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StartPageFollowsTheLastResult()
    {
        // Level_Completed set to "Done" opens the menu on the store page, titled "Weapon Loadout",
        // with the tutorial popup showing.
        PlayerPrefs.SetString("Level_Completed", "Done");
        Menu();
        Assert.Equal(1f, Alpha("StorePage"));
        Assert.Equal("Weapon Loadout", Text("UserName"));
        Assert.NotNull(Obj("TutorialGuidePopUp"));
        Do("call GameController GameController.DisableTutorialPopUp");
        Assert.Null(Obj("TutorialGuidePopUp"));
        // Once the tutorial popup has been dismissed, it stays away on later loads.
        Menu();
        Assert.Null(Obj("TutorialGuidePopUp"));

        // A finished level 2 together with a GameOver status opens the mission list and the
        // "GameUp Menu" popup.
        PlayerPrefs.SetString("Level2_Completed", "true");
        PlayerPrefs.SetString("GameStatus", "GameOver");
        Menu();
        Assert.Equal(1f, Alpha("MissionSelection"));
        Assert.NotNull(Obj("GameUp Menu"));
    }

    [Fact]
    public void NavigationBackGoesToParentsThenExit()
    {
        Menu();
        string title = Text("UserName");
        Do("call GameController GameController.OpenMenu SkinPage", "wait 0.5");
        Assert.Equal("Skin Store", Text("UserName"));
        Assert.Equal(0f, Alpha("MainMenu"));
        string[] parents = { "StorePage", "MissionSelection", "MainMenu" };
        foreach (string page in parents)
        {
            // Back steps from the skin store through the store and the mission list to the main
            // page, waiting 0.5 s each time for the fade.
            Do("call GameController GameController.Back", "wait 0.5");
            Assert.Equal(1f, Alpha(page));
        }
        Assert.Equal(title, Text("UserName"));
        Assert.Null(Obj("Exit"));
        // Pressing Back twice on the main page still leaves a single exit dialog.
        Do("call GameController GameController.Back", "call GameController GameController.Back", "wait 0.1");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DialogBox>());
        Assert.Equal("no", Text("noText"));

        Do("call GameController GameController.OpenTask SupportTask");
        Assert.Equal(1f, Alpha("SupportTask"));
        Assert.Equal(0f, Alpha("DailyTask"));
        // The FreeCash object ends up as a child of GameController.
        Do("call GameController GameController.freeCashButton");
        Assert.Equal("GameController", Obj("FreeCash").transform.parent.name);
    }

    [Fact]
    public void EscapeOpensOneExitPopupNoClosesYesQuits()
    {
        Menu();
        // Pressing Escape twice opens only one exit popup.
        Do("key Escape", "wait 0.1", "key Escape", "wait 0.1");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<IM_GenericPopUp>());
        Assert.Equal("Exit", Text("titleText"));
        Do("call Exit DialogBox.No", "wait 0.1");
        Assert.Null(Obj("Exit"));
        Assert.False(Application.quitRequested);
        Do("key Escape", "wait 0.1", "call Exit DialogBox.Yes");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void HeaderCountsCashAndRaisesLevelWithXp()
    {
        Menu();
        Do("call GameController GameController.UpdateCash 55", "wait 0.1");
        // Cash is not stored at once: 0.1 s after the gain it is still 1000.
        Assert.Equal(1000, PlayerPrefs.GetInt("total_cash"));
        // A second gain while the first is still counting: both are stored.
        Do("call GameController GameController.UpdateCash 500", "wait 2");
        // 1000 + 55 + 500 = 1555, and the cash effect has stopped after 2 s.
        Assert.Equal(1555, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal("1555", Text("cashTxt"));
        Assert.False(Find<GameController>().CashEffect.isPlaying);

        // 130 XP at level 1 covers that level's need of 100. The player reaches level 2 with
        // 30/150.
        Do("call GameController GameController.UpdateXP 130");
        Assert.Equal("30/150", Text("xpText"));
        Assert.Equal("2", Text("lvlTxt"));
        Do("call GameController GameController.UpdateLevel 2", "call GameController GameController.UpdateScore 25");
        // UpdateLevel 2 adds two levels to 2, giving 4.
        Assert.Equal("4", Text("lvlTxt"));
        Assert.Equal("Level 2 Up", Text("callback"));
        Assert.Equal("25", Text("scoreTxt"));
    }

    [Fact]
    public void XpCarriesOverEachLevelsNeedAndBuyingNeedsTheBalance()
    {
        Menu();
        var gc = Find<GameController>();
        // The need grows by 50 per level. 430 - 100 = 330 at level 2, and 330 - 150 = 180, which
        // leaves level 3 at 180/200.
        gc.UpdateXP(430);
        Assert.Equal(3, PlayerPrefs.GetInt("curr_lvl"));
        Assert.Equal(180, PlayerPrefs.GetInt("curr_xp"));
        Assert.Equal("180/200", Text("xpText"));

        // Buying succeeds only up to the balance. 1001 is refused and exactly 1000 leaves 0.
        Assert.False(gc.buyFromCash(1001));
        Assert.True(gc.buyFromCash(1000));
        Assert.Equal(0, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal("0", Text("cashTxt"));
        // The 100 gold allows 40 but not 101, which leaves 60.
        Assert.False(gc.buyFromGold(101));
        Assert.True(gc.buyFromGold(40));
        Assert.Equal("60", Text("goldTxt"));
        // One second after a 50 gold gain, the stored gold is still 60 while GoldEffect is
        // playing.
        gc.UpdateGold(50);
        EngineHost.Run(1);
        Assert.Equal(60, PlayerPrefs.GetInt("total_gold"));
        Assert.True(gc.GoldEffect.isPlaying);
    }

    static Delegate PurchaseHandlers()
    {
        // Null means no handler is still attached to AdsManager.Instance's private purchase event.
        return (Delegate)typeof(AdsManager).GetField("OnItemPurchased", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AdsManager.Instance);
    }

    [Fact]
    public void UnlockAllUnpaidUnlocksNothingAndDetaches()
    {
        Menu();
        PlayerPrefs.SetInt("GrenadeCount", 3);
        // Without payment, the guns stay "NON", grenades stay at 3, remove_ads is not set and the
        // unlock button stays.
        Do("call GameController GameController.InAppClicked", "wait 0.1");
        Assert.Equal("NON", PlayerPrefs.GetString("m4"));
        Assert.Equal("NON", PlayerPrefs.GetString("shotgun"));
        Assert.Equal("NON", PlayerPrefs.GetString("ak47"));
        Assert.Equal(3, PlayerPrefs.GetInt("GrenadeCount"));
        Assert.False(PlayerPrefs.HasKey("remove_ads"));
        Assert.NotNull(Obj("UnlockBtn"));
        Assert.Null(PurchaseHandlers());
    }

    [Fact]
    public void UnlockAllPaidUnlocksGunsMissionsAndGrenades()
    {
        Menu();
        PlayerPrefs.SetInt("GrenadeCount", 3);
        // A paid answer to the purchase handler, as only a test may give it.
        typeof(GameController).GetMethod("Instance_OnItemPurchased", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Find<GameController>(), new object[] { true, "unlock_all" });
        // A paid unlock_all unlocks the guns, adds 100 grenades to the 3, removes the button and
        // opens Mission3.
        Assert.Equal("unlocked", PlayerPrefs.GetString("ak47"));
        Assert.Equal(103, PlayerPrefs.GetInt("GrenadeCount"));
        Assert.Null(Obj("UnlockBtn"));
        Assert.True(Obj("Mission3").GetComponent<Button>().interactable);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DailyBonusClaimThenNextDayAfter24Hours()
    {
        Menu();
        // The 100 cash reward is stored about 1 s after the claim, not at once.
        Do("call DailyBonus DailyBonusUiController.RewardCollected_Day1");
        Assert.Equal(1000, PlayerPrefs.GetInt("total_cash"));
        Do("wait 1");
        Assert.Equal(1100, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal("1100", Text("cashTxt"));
        Assert.NotNull(Obj("Claimed"));
        Assert.False(Clickable(1));

        // A reload on the same day shows no daily bonus.
        Menu();
        Assert.Null(Obj("DailyBonus"));
        // LoginDayTime is the local-culture DateTime text. Moving it 25 h back makes day 2
        // claimable.
        PlayerPrefs.SetString("LoginDayTime", DateTime.Now.AddHours(-25).ToString());
        Menu();
        Assert.NotNull(Obj("DailyBonus"));
        Assert.False(Clickable(1));
        Assert.True(Clickable(2));
        Assert.True(Obj("Day1").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Obj("Day2").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void DailyBonusWaitsMoreThan24HoursAndWrapsAfterDay7()
    {
        PlayerPrefs.SetInt("HasLogin", 0);
        PlayerPrefs.SetInt("CurrentGiftCollected", 6);
        // 23.9 h is too soon for the next gift, and 24.1 h is enough.
        PlayerPrefs.SetString("LoginDayTime", DateTime.Now.AddHours(-23.9).ToString());
        Menu();
        Assert.Null(Obj("DailyBonus"));
        PlayerPrefs.SetString("LoginDayTime", DateTime.Now.AddHours(-24.1).ToString());
        Menu();
        Assert.True(Clickable(7));
        // With six gifts collected, Day7 pays 700 (1000 to 1700), wraps the counter to 0 and
        // resets LoginDayTime to now.
        Do("call DailyBonus DailyBonusUiController.RewardCollected_Day7", "wait 3");
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentGiftCollected"));
        Assert.Equal(1700, PlayerPrefs.GetInt("total_cash"));
        Assert.True((DateTime.Now - Convert.ToDateTime(PlayerPrefs.GetString("LoginDayTime"))).TotalMinutes < 1);
        // Two days later the cycle starts again at Day1 with nothing marked claimed.
        PlayerPrefs.SetString("LoginDayTime", DateTime.Now.AddDays(-2).ToString());
        Menu();
        Assert.True(Clickable(1));
        Assert.Null(Obj("Claimed"));
    }

    [Fact]
    public void RewardScreenCountsXpRewardThenShowsButtons()
    {
        // A GameUp status with 90 XPReward shows "+90" and hides the buttons while it counts.
        // After 2 s, 90 of 100 is in XP, the bar is at 0.9 and XPReward is cleared.
        PlayerPrefs.SetString("GameStatus", "GameUp");
        PlayerPrefs.SetInt("XPReward", 90);
        Menu(0.1f);
        Assert.Equal("+90", Text("xpRewardText"));
        Assert.Null(Obj("buttons"));
        Do("wait 2");
        Assert.Equal("90/100", Text("xpValueText"));
        Assert.Equal("RANK 0", Text("levelText"));
        Assert.Equal(0.9f, Find<XPPopupHandler>().xpBar.fillAmount, 3);
        Assert.Equal(90, PlayerPrefs.GetInt("XP"));
        Assert.Equal(0, PlayerPrefs.GetInt("XPReward"));
        Assert.NotNull(Obj("buttons"));
    }

    [Fact]
    public void RewardScreenRanksUpAndCountsTheRestIntoTheNewRank()
    {
        PlayerPrefs.SetString("GameStatus", "GameUp");
        // 60 + 90 = 150 reaches the 100 needed for rank 1. The 50 left over counts toward the next
        // need of 150.
        PlayerPrefs.SetInt("XPReward", 90);
        PlayerPrefs.SetInt("XP", 60);
        Menu(3);
        Assert.Equal("RANK 1", Text("levelText"));
        Assert.Equal("50/150", Text("xpValueText"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Assert.Equal(50, PlayerPrefs.GetInt("XP"));
        Assert.Equal("+0", Text("xpRewardText"));
    }

    [Fact]
    public void MissionListUnlockMakesButtonsPlayable()
    {
        Menu();
        // Mission buttons start locked and become playable after UnlockedAllMission.
        Assert.False(Obj("Mission1").GetComponent<Button>().interactable);
        Do("call UIManager UIManager.UnlockedAllMission");
        for (int i = 1; i <= 3; i++) Assert.True(Obj("Mission" + i).GetComponent<Button>().interactable);
    }
}
