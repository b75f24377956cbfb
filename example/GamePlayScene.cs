using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static SceneKit;

// The mission scene (GamePlay). Level indices are 0-based, as the level manager's testLevelNumber.
// Objects for `call` (unique names):
//   GameManager              GameManager
//   UIController             UIController (the mission HUD)
//   GamePlayController       GamePlayController (timer, score, pause, popups, mission end)
//   LevelManager             uh_LevelManager (NextStepPopupContinue, StartNextStep, HealthPopupContinue)
//   Player                   InputControl (CrouchPanelDisable, Zooming, AutoFire, ChangeWeapon ...), FPSPlayer
//   InGameController         InGameController (ChangeWeapon)
//   GunSelection             GunSelectionScript (SelectGun, UpdateAllText)
//   MainMenu                 MainMenu (the weapon package's loader)
//   PlayerPositionSwitcher   PlayerPositionSwitcher
//   GameControllerSingleton  GameControllerSingleton
//   GunStoreController       GunStoreController (removes itself when the menu's copy is kept)
//   AdsManager               AdsManager
// Levels: Level0 .. Level4, each with PlayerStartingPoint, Cover1, Cover2, Enemies1, Enemies2.
// Enemies are named L<level>S<step>_<Kind><n> (e.g. L0S0_Zombie1), with parts <name>_Body,
// <name>_Head (tag Head) and <name>_Hand. Level1 holds the other enemy kinds; Level4 is the boss level.
// L3S0_Zombie2_Body is bomb-only (isBombDie): weapon hits do nothing, its grenade form
// (ApplyDamage True) counts.
public static class GamePlayScene
{
    // The level to test (the example's LEVEL argument); -1 plays Constants.levelSelected.
    public static int Level = -1;

    static readonly string[] StoreNames = { "Shotgun", "MP5", "M4", "AK47" };

    public static void Build()
    {
        GameObject canvas = Obj("Canvas");
        GameObject cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        CameraControl camControl = Add<CameraControl>(cam);

        // Store data (the menu's copy, when there is one, is kept and this one removes itself).
        float[] buyTime = { 300, 300, 300, 300 };
        int[] timePrice = { 200, 100, 300, 400 }, skinPrice = { 500, 400, 600, 700 };
        GunStoreController.GunStats[] stats = new GunStoreController.GunStats[4];
        for (int i = 0; i < 4; i++)
            stats[i] = new GunStoreController.GunStats { GunName = StoreNames[i], TotalBuyTime = buyTime[i], CashToBuyTime = timePrice[i], GunSkinPrice = skinPrice[i] };
        Add<GunStoreController>(Obj("GunStoreController"), g => { g.AllGunsStat = stats; g.CashToBuyGrenade = 100; });
        Add<AdsManager>(Obj("AdsManager"));
        Add<GameControllerSingleton>(Obj("GameControllerSingleton"));

        // The player: weapon slots 0..6 of PlayerWeapons; InputControl.Guns are slots 1..6, so
        // Guns[1] = MP5 (Constants.currentSelectedGun 1) and Guns[5] = Grenade.
        GameObject player = Obj("Player");
        player.tag = "Player";
        NavMeshAgent agent = player.AddComponent<NavMeshAgent>();
        agent.speed = 3.5f;
        agent.stoppingDistance = 0;
        agent.enabled = false; // the level manager turns it on
        player.AddComponent<SphereCollider>().radius = 0.5f;
        string[] weaponNames = { "Unarmed", "M1911", "MP5", "Shotgun", "M4", "AK47", "Grenade" };
        int[] ammo = { 0, 12, 30, 8, 30, 30, 0 };
        GameObject[] weapons = new GameObject[weaponNames.Length];
        List<WeaponBehavior> guns = new List<WeaponBehavior>();
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i] = Obj(weaponNames[i], player.transform, i == 0);
            WeaponBehavior w = Add<WeaponBehavior>(weapons[i], b => b.ammo = ammo[i]);
            if (i > 0) guns.Add(w);
        }
        Ironsights sights = Add<Ironsights>(player);
        Add<FPSRigidBodyWalker>(player);
        PlayerWeapons playerWeapons = Add<PlayerWeapons>(player, p => p.weaponOrder = weapons);
        Add<FPSPlayer>(player, p => { p.IronsightsComponent = sights; p.PlayerWeaponsComponent = playerWeapons; });

        // Scene scripts the player's input refers to.
        GameObject gunSelObj = Obj("GunSelection");
        GunSelectionScript gunSelection = GunSelection(gunSelObj);
        GamePlayController gamePlay = GamePlay(canvas, agent);
        InputControl input = Add<InputControl>(player, c =>
        {
            c.Guns = guns;
            c.navMeshAgent = agent;
            c.thisObject = player;
            c.cameraconroller = camControl;
            c.ref_GunSelectionScript = gunSelection;
            c.ref_GameController = gamePlay;
        });
        input.coverPanel.SetActive(false);
        MainMenu menu = Add<MainMenu>(Obj("MainMenu"));
        InGameController inGame = Add<InGameController>(Obj("InGameController"), c =>
        {
            c.inputcontroller = input;
            c.menucontroller = menu;
            c.playerweapons = playerWeapons;
            c.cameraconroller = camControl;
            c.ref_GunSelectionScript = gunSelection;
        });
        input.ref_InGameController = inGame;

        // HUD: hidden at start by the level manager; boss bar and weak point until a boss level.
        UIController ui = Add<UIController>(Obj("UIController"));
        ui.subtitle.SetActive(false);
        ui.bossHealthBar.SetActive(false);
        ui.bossWeakpoint.SetActive(false);

        // Levels.
        string[] dialogs =
        {
            "Zombies ahead. Get to cover and take them down.",
            "Strange ones in this part of town. Stay sharp.",
            "They keep coming. Hold each position.",
            "Clear the street, one cover at a time.",
            "The big one is here. Aim for the weak point!",
        };
        string[][][] kinds =
        {
            new[] { new[] { "Zombie", "Zombie" }, new[] { "Zombie", "Zombie" } },
            new[] { new[] { "Zombie", "Sniper" }, new[] { "Boss", "Insect" } },
            new[] { new[] { "Zombie", "Zombie" }, new[] { "Zombie", "Zombie" } },
            new[] { new[] { "Zombie", "Zombie" }, new[] { "Zombie", "Zombie" } },
            new[] { new[] { "Zombie", "Zombie" }, new[] { "BossZombie" } },
        };
        uh_LevelManager.Levels[] levels = new uh_LevelManager.Levels[kinds.Length];
        for (int l = 0; l < levels.Length; l++)
            levels[l] = BuildLevel(l, kinds[l], dialogs[l], player.transform);

        uh_LevelManager manager = Add<uh_LevelManager>(Obj("LevelManager"), m =>
        {
            m.testThisLevel = Level >= 0;
            m.testLevelNumber = Math.Max(Level, 0);
            m.TotalLevel = levels;
            m.Player = player;
            m.ref_InputControl = input;
        });
        manager.nxtCover.SetActive(false);
        manager.guidePopup.SetActive(false);
        manager.healthKitGuide.SetActive(false);

        Add<GameManager>(Obj("GameManager"), g => { g.levelManager = manager; g.uiController = ui; });

        // A random spawn: the switcher puts itself at one of these points.
        GameObject spawns = Obj("SpawnPoints");
        Transform[] points = new Transform[3];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Obj("SpawnPoint" + (i + 1), spawns.transform).transform;
            points[i].localPosition = new Vector3(-10 + 10 * i, 0, -5);
            points[i].localEulerAngles = new Vector3(0, 90 * i, 0);
        }
        Add<PlayerPositionSwitcher>(Obj("PlayerPositionSwitcher"), p => p.randomPoints = points);
    }

    // The gun picker: buttons in the order Shotgun, MP5, M4, AK47, each named after its unlock key.
    // The buttons stay outside GunSelectionPanel: on a first run Start hides the panel and then
    // reads each button's child Text, which GetComponentInChildren does not find under an
    // inactive object.
    static GunSelectionScript GunSelection(GameObject go)
    {
        GameObject picker = Obj("GunSelectionPanel", go.transform);
        GameObject panel = Obj("GunButtons", go.transform);
        string[] keys = { "shotgun", "mp5", "m4", "ak47" };
        Button[] buttons = new Button[4];
        Image[] images = new Image[4];
        Sprite[] defaults = new Sprite[4], skins = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject b = Obj(keys[i], panel.transform);
            b.AddComponent<Image>();
            buttons[i] = b.AddComponent<Button>();
            Obj("Text", b.transform).AddComponent<Text>();
            images[i] = Obj(StoreNames[i], panel.transform).AddComponent<Image>();
            defaults[i] = Asset<Sprite>(StoreNames[i] + "_Default");
            skins[i] = Asset<Sprite>(StoreNames[i] + "_Skin");
        }
        GunSelectionScript g = Add<GunSelectionScript>(go, s =>
        {
            s.GunSelectionPanel = picker;
            // The countdown shows inside the picker, so it goes when the picker closes.
            s.LoadingPanel = Obj("LoadingPanel", picker.transform, false);
            s.LoadingCounter = Obj("LoadingCounter", s.LoadingPanel.transform).AddComponent<Text>();
            s.Buttons = buttons;
            s.ButtonsColor = new[] { Asset<Sprite>("ButtonLocked"), Asset<Sprite>("ButtonUnlocked") };
            s.SpriteReference = images;
            s.DefaultSprite = defaults;
            s.PurchaseSprite = skins;
        });
        return g;
    }

    static GamePlayController GamePlay(GameObject canvas, NavMeshAgent agent)
    {
        GameObject pause = Obj("PauseMenu");
        pause.AddComponent<Image>();
        Obj("PauseText", pause.transform).AddComponent<Text>().text = "Paused";
        GameObject loading = Obj("Loading");
        Add<IM_Loading>(loading);

        GameObject go = Obj("GamePlayController");
        go.AddComponent<AudioSource>();
        GamePlayController c = Add<GamePlayController>(go, g =>
        {
            g.time = 300;
            g.agent = agent;
            g.LevelStatusAudios = new[] { Asset<AudioClip>("MissionComplete"), Asset<AudioClip>("MissionFailed") };
            g.pauseMenu = Prefab(pause);
            g.LoadingObj = Prefab(loading);
            g.CanvasObj = canvas;
        });
        c.MissionStatusPopUp.SetActive(false);
        c.healthPopup.SetActive(false);
        c.armorPopup.SetActive(false);
        c.noAdPopup.SetActive(false);
        c.noCashEffect.SetActive(false);
        c.healthRefilledText.SetActive(false);
        return c;
    }

    // One level: the start point, a cover point a step, and the step's enemy group about 9 units
    // past its cover, on the line the player walks along (+z).
    static uh_LevelManager.Levels BuildLevel(int l, string[][] steps, string dialog, Transform player)
    {
        GameObject root = Obj("Level" + l);
        root.transform.position = new Vector3(100 * l, 0, 0);
        Transform start = Obj("PlayerStartingPoint", root.transform).transform;
        GameObject[] groups = new GameObject[steps.Length];
        Transform[] covers = new Transform[steps.Length];
        for (int s = 0; s < steps.Length; s++)
        {
            float z = 5 + 20 * s;
            covers[s] = Obj("Cover" + (s + 1), root.transform).transform;
            covers[s].localPosition = new Vector3(0, 0, z);
            // The enemy groups wait inactive until the level manager wakes their step.
            groups[s] = Obj("Enemies" + (s + 1), root.transform, false);
            // The player stops just short of the cover point (within 1 unit).
            Vector3 stand = new Vector3(0, 0, z - 0.95f);
            for (int n = 0; n < steps[s].Length; n++)
            {
                float x = steps[s].Length == 1 ? 0 : (n == 0 ? -1 : 1);
                Enemy(steps[s][n], "L" + l + "S" + s + "_" + steps[s][n] + (n + 1), groups[s].transform,
                    new Vector3(x, 0, z + 9), stand, player);
            }
        }
        return new uh_LevelManager.Levels
        {
            LevelName = "Level" + l,
            dialog = dialog,
            coinReward = 100 * (l + 1),
            Level = new uh_LevelManager.LevelSteps { CurrentLevel = root, PlayerStartingPoint = start, Enemies = groups, PlayerPosition = covers },
        };
    }

    // An enemy: the FSMBehavior kind (which brings its NavMeshAgent and Animator), a body part, a
    // head tagged Head, an attack hand (trigger) reaching toward where the player will stand, an
    // AttackSMB attack state, and a ragdoll prefab whose Rigidbody child carries the enemy's name.
    static void Enemy(string kind, string name, Transform group, Vector3 local, Vector3 stand, Transform player)
    {
        GameObject z = Obj(name, group);
        z.transform.localPosition = local;
        AudioSource audio = z.AddComponent<AudioSource>();
        Add<bl_Hud>(z);
        GameObject ragdoll = Obj(name + "_Ragdoll");
        Obj(name, ragdoll.transform).AddComponent<Rigidbody>();
        Prefab(ragdoll);
        Action<FSMBehavior> set = f =>
        {
            f.TotalHealth = 100;
            f.chaseSpeed = 2;
            f.chaseDistance = 3;
            f.attackDistance = 1.5f;
            f.attackDamage = 10;
            f.stoppingDistance = 1;
            f.target = player;
            f.audioSource = audio;
            f.ragdoll = ragdoll;
        };
        switch (kind)
        {
            case "Sniper": Add<SniperEnemies>(z, set); break;
            case "Boss": Add<BossAIController>(z, set); break;
            case "Insect": Add<InsectController>(z, set); break;
            case "BossZombie": Add<FSMBossBehaviour>(z, set); break;
            default: Add<FSMBehavior>(z, set); break;
        }

        GameObject body = Obj(name + "_Body", z.transform);
        body.transform.localPosition = new Vector3(0, 1, 0);
        Add<HitPointZombie>(body, h => { h._Parent = z; h.isBombDie = name == "L3S0_Zombie2"; });
        body.AddComponent<SphereCollider>().radius = 0.5f;
        GameObject head = Obj(name + "_Head", z.transform);
        head.tag = "Head";
        head.transform.localPosition = new Vector3(0, 1.7f, 0);
        Add<HitPointZombie>(head, h => h._Parent = z);
        head.AddComponent<SphereCollider>().radius = 0.25f;
        GameObject hand = Obj(name + "_Hand", z.transform);
        hand.transform.localPosition = (stand - local).normalized * 1.1f;
        Add<AttackDamage>(hand);
        SphereCollider handCollider = hand.AddComponent<SphereCollider>();
        handCollider.isTrigger = true;
        handCollider.radius = 0.25f;

        AttackSMB attack = new AttackSMB { isGiveDamage = true, attackStartTime = 0.3f, attackEndTime = 0.5f, SFX = new[] { Asset<AudioClip>("ZombieAttack") } };
        z.GetComponent<Animator>().AddState(attack, "IsAttack", 1f);
    }

    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }
}
