/*
 * Runs the menu scene's stores through Menu, pressing buttons by name with Press and reading money
 * and unlock keys from PlayerPrefs. The gun and skin stores spend total_cash; the inventory spends
 * TotalCoins. Video rewards depend on AdsManager's rewardedVideoAvailable flag, and in-app unlocks
 * stay locked. Refusal cases check that nothing is spent or stored.
 */
using UnityEngine;
using Xunit;

// Jobs 10-12: the gun store, the skin store and the inventory of the menu scene.
public class StoreTests : GameTest
{
    // Runs a player's button presses; none may fail.
    static void Press(params string[] calls)
    {
        // A reply containing error, or no followed by a space, fails the test; any other reply is
        // accepted.
        foreach (var c in calls)
        {
            string o = Do("call " + c);
            Assert.DoesNotContain("error", o);
            Assert.DoesNotContain("no ", o);
        }
    }

    /// <summary>
    /// Read fresh from total_cash on every use, so it reflects the latest press.
    /// </summary>
    static int Cash { get { return PlayerPrefs.GetInt("total_cash"); } }

    [Fact]
    public void GunStoreBuysTimeGrenadesAndCash()
    {
        // A new player has no shotgun time and no grenades; shotgun time leaves 800 cash and adds
        // 5 minutes.
        Menu(0.2f);
        var s = Find<GunStoreUICnotroller>();
        Assert.Equal("REMAINING 00:00", s.ShotGunText.text);
        Assert.Equal("Total grenade 0", s.GrenadeText.text);
        Press("GunStore GunStoreUICnotroller.AddGunTime Shotgun");
        Assert.Equal(800, Cash);
        Assert.Equal("REMAINING 05:00", s.ShotGunText.text);
        Assert.True(s.PurchaseTimeUp.activeSelf);
        // Each grenade video adds 5, the second one too.
        Press("GunStore GunStoreUICnotroller.AddGunTime Grenade", "GunStore GunStoreUICnotroller.AddGunTime Grenade");
        Assert.Equal(10, PlayerPrefs.GetInt("GrenadeCount"));
        Assert.Equal("Total grenade 10", s.GrenadeText.text);
        // The reward video adds 500 cash (800 to 1300), updates the menu's cash text, and swaps
        // the time-up popup for the earned-cash one.
        Press("GunStore GunStoreUICnotroller.RewardVideoClicked");
        Assert.Equal(1300, Cash);
        Assert.Equal("1300", Find<GameController>().cashTxt.text);
        Assert.True(s.EarnedCash.activeSelf);
        Assert.False(s.PurchaseTimeUp.activeSelf);
        // The unlock is answered unpaid: m4 stays locked.
        Press("GunStore GunStoreUICnotroller.InAppClick m4");
        Assert.Equal("NON", PlayerPrefs.GetString("m4"));
        Assert.Equal("locked", Obj("m4").GetComponentInChildren<UnityEngine.UI.Text>().text);
        // Play loads the GamePlay scene.
        Press("GunStore GunStoreUICnotroller.PlayButtonPressed");
        EngineHost.Run(0.1f);
        Assert.Equal("GamePlay", EngineHost.LoadedScene);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StoreRefusesWhenCashIsShortOrNoVideo()
    {
        // With 150 cash, AK47 time is refused: the not-enough popup shows, and neither cash nor
        // AK47_Time changes.
        PlayerPrefs.SetInt("total_cash", 150);
        Menu(0.2f);
        var s = Find<GunStoreUICnotroller>();
        Press("GunStore GunStoreUICnotroller.AddGunTime AK47");
        Assert.True(s.NotEnoughMoney.activeSelf);
        Assert.Equal(150, Cash);
        Assert.Equal(0f, PlayerPrefs.GetFloat("AK47_Time"));
        s.DisableThis();
        // The skin page uses the store's popup while the store is hidden.
        Press("GunStore GunStoreUICnotroller.OpenSkinPanel");
        EngineHost.Run(0.1f);
        // The MP5 skin is refused too; MP5_Skin keeps NON and cash stays 150.
        Press("SkinStore GunSkinUI.SkinBuy");
        Assert.True(s.NotEnoughMoney.activeInHierarchy);
        Assert.Equal(150, Cash);
        Assert.Equal("NON", PlayerPrefs.GetString("MP5_Skin"));
        // Without a video, neither the grenade path nor the reward path grants anything; the
        // no-video popup shows and the money popup closes.
        Find<AdsManager>().rewardedVideoAvailable = false;
        s.AddGunTime("Grenade");
        s.RewardVideoClicked();
        Assert.True(s.VideoNotAvaible.activeSelf);
        Assert.False(s.NotEnoughMoney.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("GrenadeCount"));
        Assert.Equal(150, Cash);
    }

    [Fact]
    public void SkinStoreBuysEquipsAndResetsTheMp5Skin()
    {
        // The skin page opens on the MP5, with only its gun button enabled.
        Menu(0.2f);
        Press("GunStore GunStoreUICnotroller.OpenSkinPanel");
        EngineHost.Run(0.1f);
        var k = Find<GunSkinUI>();
        Assert.Equal("MP5 SKIN", k.GunNameText.text);
        Assert.True(k.gunButtons[1].interactable);
        Assert.False(k.gunButtons[0].interactable || k.gunButtons[2].interactable || k.gunButtons[3].interactable);
        var tex = k.gunsTexture[1];
        // A new player owns no skin: Buy with its price, nothing to equip.
        Assert.True(k.BuyButton.activeSelf && k.PriceLable.activeSelf);
        Assert.False(k.EquipButton.activeSelf || k.resetSkinButton.activeSelf);
        Assert.Equal("PRICE: 400", k.Price.text);
        // Buying costs the listed 400, leaving 600, stores ApplySkin and puts skin texture 0 on
        // the material.
        Press("SkinStore GunSkinUI.SkinBuy");
        Assert.Equal(600, Cash);
        Assert.Equal("600", Find<GameController>().cashTxt.text);
        Assert.Equal("ApplySkin", PlayerPrefs.GetString("MP5_Skin"));
        Assert.Same(tex.SkinTexture[0], tex.Mat_Ref[0].mainTexture);
        Assert.True(k.resetSkinButton.activeSelf);
        Assert.False(k.BuyButton.activeSelf);
        // SetToDefault and Equiped switch between the default and skin textures and the matching
        // buttons without spending.
        Press("SkinStore GunSkinUI.SetToDefault");
        Assert.Equal("SetDefault", PlayerPrefs.GetString("MP5_Skin"));
        Assert.Same(tex.DefaultTexture[0], tex.Mat_Ref[0].mainTexture);
        Assert.True(k.EquipButton.activeSelf);
        Press("SkinStore GunSkinUI.Equiped");
        Assert.Equal("ApplySkin", PlayerPrefs.GetString("MP5_Skin"));
        Assert.Same(tex.SkinTexture[0], tex.Mat_Ref[0].mainTexture);
        Assert.True(k.resetSkinButton.activeSelf);
        Assert.Equal(600, Cash);
        // DisableThis closes the skin page and shows the gun store again.
        Press("SkinStore GunSkinUI.DisableThis");
        Assert.False(k.gameObject.activeSelf);
        Assert.True(Find<GunStoreUICnotroller>().gameObject.activeSelf);
    }

    [Fact]
    public void SkinStateDecidesButtonsAndTextures()
    {
        // A saved run: "_Time" marks each gun as set up, so its skin state is kept.
        PlayerPrefs.SetFloat("MP5_Time", 0);
        PlayerPrefs.SetFloat("M4_Time", 0);
        PlayerPrefs.SetString("MP5_Skin", "ApplySkin");
        PlayerPrefs.SetString("m4", "unlocked");
        PlayerPrefs.SetString("M4_Skin", "NON");
        // The saved MP5 skin leaves only the reset button, with the skin texture on. The unlocked
        // M4 with NON offers Buy at 600 on its default texture.
        Menu(0.2f);
        Press("GunStore GunStoreUICnotroller.OpenSkinPanel");
        EngineHost.Run(0.1f);
        var k = Find<GunSkinUI>();
        Assert.True(k.resetSkinButton.activeSelf);
        Assert.False(k.BuyButton.activeSelf || k.EquipButton.activeSelf || k.PriceLable.activeSelf);
        Assert.Same(k.gunsTexture[1].SkinTexture[0], k.gunsTexture[1].Mat_Ref[0].mainTexture);
        Assert.True(k.gunButtons[2].interactable);
        Press("SkinStore GunSkinUI.GunSelectionPressed M4");
        Assert.Equal("M4 SKIN", k.GunNameText.text);
        Assert.Equal("PRICE: 600", k.Price.text);
        Assert.True(k.BuyButton.activeSelf && k.PriceLable.activeSelf);
        Assert.False(k.EquipButton.activeSelf);
        Assert.Same(k.gunsTexture[2].DefaultTexture[0], k.gunsTexture[2].Mat_Ref[0].mainTexture);
    }

    [Fact]
    public void InventoryShowsGunsUpgradesAndSelects()
    {
        // The inventory opens on the MP5 with a damage bar of 0.2, select shown and an ammo
        // upgrade for 50.
        Menu(0.2f);
        var h = Find<InventoryHandler>();
        Assert.Equal("MP5", h.gunNameText.text);
        Assert.Equal(0.2f, h.damageBar.fillAmount, 3);
        Assert.True(h.selectButton.activeSelf);
        Assert.True(h.ammoUpgrade.activeSelf);
        Assert.Equal("50", h.ammoPriceText.text);
        // The locked shotgun shows price 1000 and no upgrades; BuyGun without coins opens the
        // low-cash popup.
        Press("Inventory InventoryHandler.GunPressed 2");
        Assert.Equal("SHOTGUN", h.gunNameText.text);
        Assert.Equal(0.4f, h.damageBar.fillAmount, 3);
        Assert.Equal("1000", h.priceText.text);
        Assert.False(h.damageUpgrade.activeSelf || h.ammoUpgrade.activeSelf);
        Press("Inventory InventoryHandler.BuyGun");
        Assert.True(h.lowCashPopup.activeSelf);
        // The purchase is answered unpaid; the shotgun stays chosen and locked.
        Press("Inventory InventoryHandler.LowCashPopupYes");
        Assert.False(h.lowCashPopup.activeSelf);
        Assert.Equal("SHOTGUN", h.gunNameText.text);
        Assert.Equal("NON", PlayerPrefs.GetString("shotgun"));
        // Each WatchVideoForCash adds 100 coins: two give 200, also shown in the menu.
        Press("Inventory InventoryHandler.WatchVideoForCash", "Inventory InventoryHandler.WatchVideoForCash");
        Assert.Equal(200, PlayerPrefs.GetInt("TotalCoins"));
        Assert.Equal("200", Find<MainMenuController>().coinsText.text);
        // The first damage step costs 100, sets mp5DamageStep to 1 and mp5Damage to 35; the
        // grenade then takes the remaining 100.
        Press("Inventory InventoryHandler.GunPressed 1", "Inventory InventoryHandler.UpgradeDamage");
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("mp5DamageStep"));
        Assert.Equal(35f, PlayerPrefs.GetFloat("mp5Damage"));
        Press("Inventory InventoryHandler.GrenadeButton", "Inventory InventoryHandler.BuyGrenade");
        Assert.Equal(1, PlayerPrefs.GetInt("Grenade"));
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCoins"));
        // SelectGun stores gun 1 in Constants and loads GamePlay.
        Press("Inventory InventoryHandler.GunPressed 1", "Inventory InventoryHandler.SelectGun");
        Assert.Equal(1, Constants.currentSelectedGun);
        EngineHost.Run(0.1f);
        Assert.Equal("GamePlay", EngineHost.LoadedScene);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void UpgradesStopAtThreeStepsAndShortCoinsOfferAVideo()
    {
        PlayerPrefs.SetInt("TotalCoins", 700);
        // A saved run: the MP5's ammo fully upgraded, the M4 unlocked.
        PlayerPrefs.SetInt("mp5AmmoStep", 3);
        PlayerPrefs.SetInt("mp5Ammo", 120);
        PlayerPrefs.SetString("m4", "unlocked");
        Menu(0.2f);
        var h = Find<InventoryHandler>();
        // At ammo step 3 the MP5's ammo upgrade is hidden and its bar reads 0.8.
        Assert.False(h.ammoUpgrade.activeSelf);
        Assert.Equal(0.8f, h.ammoBar.fillAmount, 3);
        // The M4's first ammo step costs 50; after it the next costs 100 and the bar reads 0.4.
        Press("Inventory InventoryHandler.GunPressed 3");
        Assert.True(h.ammoUpgrade.activeSelf);
        Assert.Equal("50", h.ammoPriceText.text);
        Press("Inventory InventoryHandler.UpgradeAmmo");
        Assert.Equal(1, PlayerPrefs.GetInt("m4AmmoStep"));
        Assert.Equal("100", h.ammoPriceText.text);
        Assert.Equal(0.4f, h.ammoBar.fillAmount, 3);
        Press("Inventory InventoryHandler.GunPressed 1");
        Assert.False(h.ammoUpgrade.activeSelf);
        // Three damage steps reach step 3, damage 65 and bar 0.65, hide the upgrade, and spend 650
        // in all (700 to 50).
        for (int i = 0; i < 3; i++) Press("Inventory InventoryHandler.UpgradeDamage");
        Assert.Equal(3, PlayerPrefs.GetInt("mp5DamageStep"));
        Assert.Equal(65f, PlayerPrefs.GetFloat("mp5Damage"));
        Assert.Equal(0.65f, h.damageBar.fillAmount, 3);
        Assert.False(h.damageUpgrade.activeSelf);
        Assert.Equal(50, PlayerPrefs.GetInt("TotalCoins"));
        // Too few coins for the range step: its video popup instead, nothing spent.
        Press("Inventory InventoryHandler.UpgradeRange");
        Assert.True(h.rangeUpgradeViaAdPopup.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("mp5RangeStep"));
        // No video now: nothing is granted, and the later video grants one step only.
        Find<AdsManager>().rewardedVideoAvailable = false;
        Press("Inventory InventoryHandler.WatchAdForUpgrade 1");
        Assert.True(h.noAdAvailable.activeSelf);
        Find<AdsManager>().rewardedVideoAvailable = true;
        // The video grants range step 1 with mp5Range 82.5; PopupNo closes the popup and no coins
        // are spent.
        Press("Inventory InventoryHandler.WatchAdForUpgrade 1", "Inventory InventoryHandler.PopupNo");
        Assert.Equal(1, PlayerPrefs.GetInt("mp5RangeStep"));
        Assert.Equal(82.5f, PlayerPrefs.GetFloat("mp5Range"));
        Assert.False(h.rangeUpgradeViaAdPopup.activeSelf);
        Assert.Equal(50, PlayerPrefs.GetInt("TotalCoins"));
    }

    [Fact]
    public void InventoryBuysGunsAndSkinsWithCoinsOrVideo()
    {
        // With 1500 coins the shotgun costs 1000 and its skin 1 costs 500, leaving 0.
        PlayerPrefs.SetInt("TotalCoins", 1500);
        Menu(0.2f);
        var h = Find<InventoryHandler>();
        Press("Inventory InventoryHandler.GunPressed 2", "Inventory InventoryHandler.BuyGun");
        Assert.Equal("unlocked", PlayerPrefs.GetString("shotgun"));
        Assert.Equal(500, PlayerPrefs.GetInt("TotalCoins"));
        Assert.True(h.selectButton.activeSelf);
        Press("Inventory InventoryHandler.SkinButtonPressed 1");
        Assert.True(h.buySkinButton.activeSelf);
        Assert.Equal("500", h.priceSkinText.text);
        Press("Inventory InventoryHandler.BuySkin");
        Assert.Equal("unlocked", PlayerPrefs.GetString("shotgun_Skin1"));
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCoins"));
        // A locked gun unlocks with a video.
        Press("Inventory InventoryHandler.GunPressed 3", "Inventory InventoryHandler.UnlockWithAd");
        Assert.Equal("unlocked", PlayerPrefs.GetString("m4"));
        Assert.True(h.selectButton.activeSelf);
        Assert.False(h.buyButton.activeSelf);
        // Selecting the shotgun with skin 1 chosen stores gun 2 and marks shotgun_SkinApplied1
        // Applied.
        Press("Inventory InventoryHandler.GunPressed 2", "Inventory InventoryHandler.SkinButtonPressed 1", "Inventory InventoryHandler.SelectGun");
        Assert.Equal(2, Constants.currentSelectedGun);
        Assert.Equal("Applied", PlayerPrefs.GetString("shotgun_SkinApplied1"));
        // Back in the menu the chosen gun shows with its applied skin.
        EngineHost.Run(0.1f);
        // The reopened menu shows the shotgun with skin texture 1 on its material; guns[1] holds
        // the gun pressed as 2.
        Menu(0.2f);
        h = Find<InventoryHandler>();
        Assert.Equal("SHOTGUN", h.gunNameText.text);
        Assert.Same(h.guns[1].skinTextures[1].skinTexture[0], h.guns[1].mats[0].mainTexture);
        Assert.True(h.selectButton.activeSelf);
        Press("Inventory InventoryHandler.SelectGun");
        Assert.Equal(2, Constants.currentSelectedGun);
        Assert.Equal("Applied", PlayerPrefs.GetString("shotgun_SkinApplied1"));
        Assert.Empty(EngineHost.Errors);
    }
}
