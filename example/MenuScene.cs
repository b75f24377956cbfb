/*
 * Builds the menu scene. A root store-data object comes first, then gun materials that start on
 * their default textures, then a GameController object whose children are the pages, popups and
 * menu scripts. Each component is added through Add with a callback that fills its fields. Popups
 * the components hold are hidden afterwards with SetActive(false). The skin page and the inventory
 * both point at the same Material and Texture objects, so a texture swap made by either shows in
 * both. The store and skin pages index guns in StoreNames order, while the inventory uses
 * InventoryNames order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// The menu scene (MainMenu, also loaded as Main).
// Objects for `call` (unique names):
//   GameController      GameController, CheckDailyBonuns (header, pages, OpenMenu/Back/UpdateCash/...)
//   DailyBonus          DailyBonusUiController (inactive until the popup opens)
//   GunStoreController  GunStoreController (store data, kept across loads)
//   GunStore            GunStoreUICnotroller (under the StorePage page)
//   SkinStore           GunSkinUI (under the SkinPage page; inactive until GunStore.OpenSkinPanel)
//   Inventory           InventoryHandler
//   MainMenuController  MainMenuController
//   ButtonClickActions  ButtonClickActions
//   UIManager           UIManager (mission buttons)
//   GameManager         GameManager
//   AdsManager          AdsManager
//   Exit                DialogBox (the exit popup, once opened by Escape or Back)
//   GameUp Menu         XPPopupHandler (the reward screen that GameController shows after a mission)
public static class MenuScene
{
    // The loading screen prefab (IM_Loading); nothing in the menu instantiates it.
    public static GameObject Loading;

    /// <summary>
    /// Store and skin page order; the store's button names are these in lower case ("shotgun",
    /// "mp5", "m4", "ak47").
    /// </summary>
    static readonly string[] StoreNames = { "Shotgun", "MP5", "M4", "AK47" };
    /// <summary>
    /// Inventory order, which differs from StoreNames: index 0 is mp5 here but Shotgun there, so
    /// the two arrays must be matched by name, never by index.
    /// </summary>
    static readonly string[] InventoryNames = { "mp5", "shotgun", "m4", "ak47" };

    public static void Build()
    {
        // Store data: kept across scene loads, so a root object.
        float[] buyTime = { 300, 300, 300, 300 };
        // Per store index: Shotgun costs 200 for more time and 500 for its skin, MP5 100 and 400,
        // M4 300 and 600, AK47 400 and 700.
        int[] timePrice = { 200, 100, 300, 400 }, skinPrice = { 500, 400, 600, 700 };
        List<GunStoreController.GunStats> stats = new List<GunStoreController.GunStats>();
        for (int i = 0; i < 4; i++)
            stats.Add(new GunStoreController.GunStats { GunName = StoreNames[i], TotalBuyTime = buyTime[i], CashToBuyTime = timePrice[i], GunSkinPrice = skinPrice[i] });
        // The component receives an array built from the list, in StoreNames order.
        Add<GunStoreController>(Obj("GunStoreController"), g => { g.AllGunsStat = stats.ToArray(); g.CashToBuyGrenade = 100; });

        // Shared gun materials and their textures.
        Material[] mats = new Material[4];
        Texture[] defaultTex = new Texture[4], skinTex = new Texture[4];
        for (int i = 0; i < 4; i++)
        {
            mats[i] = Asset<Material>(InventoryNames[i] + "_mat");
            defaultTex[i] = Asset<Texture>(InventoryNames[i] + "_default");
            skinTex[i] = Asset<Texture>(InventoryNames[i] + "_skin");
            // Every material begins on its default texture, matching skin 0 in the inventory's
            // skinTextures.
            mats[i].mainTexture = defaultTex[i];
        }

        GameObject gcObj = Obj("GameController");
        // The pages, daily bonus, inventory and menu controller all hang under this transform.
        Transform ui = gcObj.transform;

        // Pages, each faded by its CanvasGroup.
        string[] pageNames = { "MainMenu", "MissionSelection", "StorePage", "SkinPage", "Tasks", "MoreGames", "Settings" };
        GameObject[] pages = new GameObject[pageNames.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = Obj(pageNames[i], ui);
            // All seven pages start at alpha 0, so none shows until something raises its
            // CanvasGroup alpha.
            Add<CanvasGroup>(pages[i], c => c.alpha = 0);
        }
        string[] taskNames = { "DailyTask", "SupportTask", "PrimaryTask" };
        GameObject[] tasks = new GameObject[taskNames.Length];
        for (int i = 0; i < tasks.Length; i++)
        {
            // The three task panels are children of pages[4], the Tasks page, and keep
            // CanvasGroup's default alpha.
            tasks[i] = Obj(taskNames[i], pages[4].transform);
            Add<CanvasGroup>(tasks[i]);
        }

        // Daily bonus popup: seven day buttons, child 0 the claimed mark, child 1 the amount.
        GameObject daily = Obj("DailyBonus", ui, false);
        List<Button> days = new List<Button>();
        List<int> amounts = new List<int>();
        for (int i = 0; i < 7; i++)
        {
            // Claimed is created before Amount, so it is child 0 and Amount is child 1, the layout
            // the daily bonus expects.
            GameObject day = Obj("Day" + (i + 1), daily.transform);
            Add<Image>(day);
            Obj("Claimed", day.transform, false);
            Add<Text>(Obj("Amount", day.transform));
            days.Add(Add<Button>(day));
            // Rewards grow by 100 a day: Day1 gives 100, Day7 gives 700.
            amounts.Add(100 * (i + 1));
        }
        // The coin effect exists only as a prefab handed to the daily bonus controller.
        GameObject coinsEffect = Prefab(Obj("CoinsEffect"));
        Add<DailyBonusUiController>(daily, d => { d.RewardImages = days; d.RewardAmount = amounts; d.CoinsEffect = coinsEffect; });

        // Prefabs: exit popup, free cash, reward screens, loading screen.
        GameObject exitPopup = Obj("DialogBox");
        Add<DialogBox>(exitPopup);
        GameObject freeCash = Obj("FreeCash");
        Add<Text>(freeCash, t => t.text = "Free Cash");
        GameObject gameUp = RewardScreen("GameUp");
        GameObject gameOver = RewardScreen("GameOver");
        // Kept in the static Loading field besides being passed to Prefab below.
        Loading = Obj("Loading");
        Add<IM_Loading>(Loading);

        Add<GameController>(gcObj, g =>
        {
            g.popup = exitPopup;
            g.FreeCash = freeCash;
            g.GameUp = gameUp;
            g.GameOver = gameOver;
            g.Menues = pages;
            g.Tasks = tasks;
            g.TutorialGuidePopUp = Obj("TutorialGuidePopUp", ui, false);
        });
        Add<CheckDailyBonuns>(gcObj, c => c.DailyBonus = daily);
        Add<GameOver>(gameOver, g => g.GameC = gcObj.GetComponent<GameController>());
        // All five objects are passed to Prefab only after their components are set up.
        foreach (GameObject p in new[] { exitPopup, freeCash, gameUp, gameOver, Loading }) Prefab(p);

        // Gun store page: buttons named after their unlock keys, each with a child Text.
        GameObject store = Obj("GunStore", pages[2].transform);
        // The skin page starts inactive; GunStoreUICnotroller holds it as SkinPanel.
        GameObject skin = Obj("SkinStore", pages[3].transform, false);
        Image[] storeButtons = new Image[4];
        Text[] prices = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            // Each store button is named by the lower-cased store name and carries a Label child
            // that starts as "locked".
            storeButtons[i] = Add<Image>(Obj(StoreNames[i].ToLower(), store.transform));
            Add<Text>(Obj("Label", storeButtons[i].transform), t => t.text = "locked");
            // Price texts are named Price1 to Price4 and sit beside the buttons rather than under
            // them.
            prices[i] = Add<Text>(Obj("Price" + (i + 1), store.transform));
        }
        GunStoreUICnotroller storeUI = Add<GunStoreUICnotroller>(store, s =>
        {
            s.SkinPanel = skin;
            s.buttonImages = new[] { Asset<Sprite>("locked"), Asset<Sprite>("unlocked") };
            s.ButtonsRef = storeButtons;
            s.Prices = prices;
            // The store's popups sit beside the pages, so the skin page (which hides the store) shows them too.
            s.NotEnoughMoney = Obj("NotEnoughMoney", ui);
            s.PurchaseTimeUp = Obj("PurchaseTimeUp", ui);
            // The item name text lives inside the PurchaseTimeUp popup, so it shows only with that
            // popup.
            s.ItemName = Add<Text>(Obj("ItemName", s.PurchaseTimeUp.transform));
            s.EarnedCash = Obj("EarnedCash", ui);
            s.VideoNotAvaible = Obj("VideoNotAvaible", ui);
        });
        // These four popups are created active and hidden here, after the component holds them.
        foreach (GameObject popup in new[] { storeUI.NotEnoughMoney, storeUI.PurchaseTimeUp, storeUI.EarnedCash, storeUI.VideoNotAvaible })
            popup.SetActive(false);

        // Skin page.
        Image[] checkBoxes = new Image[4];
        Button[] gunButtons = new Button[4];
        Sprite[] defaultSprites = new Sprite[4], purchaseSprites = new Sprite[4];
        GunSkinUI.GunsTextures[] gunTextures = new GunSkinUI.GunsTextures[4];
        for (int i = 0; i < 4; i++)
        {
            // Maps a store index to the inventory index by name. For example, i = 0 (Shotgun)
            // gives "shotgun", found at index 1, so the Shotgun skin entry drives mats[1], the
            // same material the inventory's shotgun uses.
            int inv = System.Array.IndexOf(InventoryNames, StoreNames[i].ToLower());
            GameObject b = Obj(StoreNames[i] + "Button", skin.transform);
            Add<Image>(b);
            Add<Text>(Obj("Text", b.transform), t => t.text = StoreNames[i]);
            gunButtons[i] = Add<Button>(b);
            checkBoxes[i] = Add<Image>(Obj(StoreNames[i] + "Check", skin.transform));
            defaultSprites[i] = Asset<Sprite>(StoreNames[i] + "_default");
            purchaseSprites[i] = Asset<Sprite>(StoreNames[i] + "_skin");
            // One material with one default and one skin texture per gun; the skin page swaps
            // Mat_Ref's texture between them.
            gunTextures[i] = new GunSkinUI.GunsTextures
            {
                GunName = StoreNames[i],
                Mat_Ref = new[] { mats[inv] },
                DefaultTexture = new[] { defaultTex[inv] },
                SkinTexture = new[] { skinTex[inv] }
            };
        }
        Add<GunSkinUI>(skin, s =>
        {
            s.gunButtons = gunButtons;
            s.checkBox = checkBoxes;
            s.DefaultSprite = defaultSprites;
            s.PurchaseSprite = purchaseSprites;
            s.gunsTexture = gunTextures;
            s.StorePanel = store;
            s.ref_GunStoreUIController = storeUI;
        });

        // Inventory page (inventory order: mp5, shotgun, m4, ak47).
        GameObject inventory = Obj("Inventory", ui);
        // Values are in inventory order: mp5 costs 0, shotgun 1000, m4 2000, ak47 3000. Ammo is
        // 30, 8, 30 and 30.
        int[] gunPrice = { 0, 1000, 2000, 3000 }, ammo = { 30, 8, 30, 30 };
        float[] damage = { 20, 40, 30, 35 }, range = { 60, 30, 80, 70 };
        InventoryHandler.Gun[] guns = new InventoryHandler.Gun[4];
        GameObject[] previews = new GameObject[4], skinButtons = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // skinTextures[0] is the default and skinTextures[1] the skin, lining up with
            // skinPrice {0, 500}, so only the skin costs cash.
            guns[i] = new InventoryHandler.Gun
            {
                gunName = InventoryNames[i],
                skinTextures = new[] { new InventoryHandler.Skin { skinTexture = new[] { defaultTex[i] } }, new InventoryHandler.Skin { skinTexture = new[] { skinTex[i] } } },
                mats = new[] { mats[i] },
                price = gunPrice[i],
                skinPrice = new[] { 0, 500 },
                damage = damage[i],
                range = range[i],
                ammo = ammo[i],
                upgrades = new InventoryHandler.GunUpgrades { damagePrice = new[] { 100, 200, 300 }, rangePrice = new[] { 100, 200, 300 }, ammoPrice = new[] { 50, 100, 150 } }
            };
            previews[i] = Obj(InventoryNames[i] + "Preview", inventory.transform);
            skinButtons[i] = Obj(InventoryNames[i] + "Skins", inventory.transform);
            // Two buttons, Skin0 and Skin1, one for each entry of skinTextures.
            for (int s = 0; s < 2; s++)
            {
                GameObject b = Obj("Skin" + s, skinButtons[i].transform);
                Add<Image>(b);
                Add<Button>(b);
            }
        }
        // The two popup buttons are named WatchVideoButton and NoButton.
        GameObject[] popupButtons = { Obj("WatchVideoButton", inventory.transform), Obj("NoButton", inventory.transform) };
        InventoryHandler handler = Add<InventoryHandler>(inventory, h =>
        {
            h.guns = guns;
            h.gunsPreview = previews;
            h.skinButtons = skinButtons;
            h.popupButtons = popupButtons;
            h.grenadePrice = 100;
        });
        // These popups are read from the handler after Add, and all of them are hidden before the
        // menu runs.
        foreach (GameObject popup in new[] { handler.unlockSkinWithAd, handler.lowCashPopup, handler.damageUpgradeViaAdPopup, handler.rangeUpgradeViaAdPopup,
            handler.ammoUpgradeViaAdPopup, handler.noAdAvailable, handler.grenadeDisplay, handler.lowCashGrenade })
            popup.SetActive(false);

        // Menu-wide scripts.
        GameObject[] showCase = new GameObject[4];
        GameObject mmc = Obj("MainMenuController", ui);
        // Showcase objects follow inventory order, named ShowCase_mp5 through ShowCase_ak47.
        for (int i = 0; i < 4; i++) showCase[i] = Obj("ShowCase_" + InventoryNames[i], mmc.transform);
        Add<MainMenuController>(mmc, m => { m.tutorial = Obj("tutorial", mmc.transform, false); m.showCaseGuns = showCase; });
        GameObject clicks = Obj("ButtonClickActions");
        Add<AudioSource>(clicks);
        Add<ButtonClickActions>(clicks);
        GameObject missions = Obj("UIManager", pages[1].transform);
        Button[] missionButtons = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject b = Obj("Mission" + (i + 1), missions.transform);
            Add<Image>(b);
            // Mission buttons start non-interactable.
            missionButtons[i] = Add<Button>(b, x => x.interactable = false);
        }
        Add<UIManager>(missions, u => u.missionButtons = missionButtons);
        GameObject gm = Obj("GameManager");
        Add<AudioSource>(gm);
        Add<GameManager>(gm);
        Add<AdsManager>(Obj("AdsManager"));

        GameObject cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        Add<Camera>(cam);
    }

    // A result screen prefab: XPPopupHandler with its buttons hidden until the count ends.
    static GameObject RewardScreen(string name)
    {
        // The buttons child starts inactive, so the screen first shows without them.
        GameObject screen = Obj(name);
        Add<XPPopupHandler>(screen, x => x.buttons = Obj("buttons", screen.transform, false));
        return screen;
    }

    /// <summary>
    /// Creates a fresh named object instead of loading an asset, so two calls with one name give
    /// two distinct objects.
    /// </summary>
    static T Asset<T>(string name) where T : Object, new()
    {
        T a = new T();
        a.name = name;
        return a;
    }
}
