// Scene parts: end of level (pause menu with the daily bonus, revive offer, game-over menu, HUD anchors), the daily-goal
// menu, and the tutorial level (its player variant, waves and end popup).
using UnityEngine;

public static class EndParts
{
    /// <summary>After the player and the HUD: the pause menu (its button on the HUD, the HUD under anchors), the
    /// revive offer and the game-over menu.</summary>
    public static void AddToPlayLevel()
    {
        PauseMenu();
        Revive();
        GameOverMenu();
    }

    /// <summary>HUD_IngameAnchor on every HUD group but the "you died" sprite: the death, the revive offer and the
    /// pause menu hide and show them (they need PlayerHealth.Instance when they start).</summary>
    public static GameObject[] Anchors()
    {
        var anchors = new System.Collections.Generic.List<GameObject>();
        foreach (Transform child in HudParts.Hud().transform)
        {
            if (child.name == "YouDied") continue;
            if (!child.GetComponent<HUD_IngameAnchor>()) child.gameObject.AddComponent<HUD_IngameAnchor>();
            anchors.Add(child.gameObject);
        }
        return anchors.ToArray();
    }

    /// <summary>The revive offer (needs the player): price, countdown, revive and cancel buttons, not-enough-cash note.</summary>
    public static HUD_RevivePlayer Revive()
    {
        var root = Part.New("RevivePlayer");
        var revive = Part.Add<HUD_RevivePlayer>(root, r =>
        {
            r.Background = Part.Add<UISprite>(Part.New("Background", root));
            r.PriceText = Part.Add<UILabel>(Part.New("Price", root));
            r.ReviveTimeCounter = Part.Add<UILabel>(Part.New("Countdown", root));
            r.NotEnoughCash = Part.Add<UISprite>(Part.New("NotEnoughCash", root));
            r.NatInafKesh = Part.Add<UILabel>(Part.New("NotEnoughCashText", root), l => l.text = "Not enough cash");
            r.RevivePlayerButton = HudParts.IngameButton("Revive", root);
            r.CancelReviveButton = HudParts.IngameButton("Cancel", root);
        });
        Part.Activate(root);
        return revive;
    }

    /// <summary>The tutorial: its end popup, the tutorial player, the pause menu, the tutorial's counted waves, and the
    /// "tap to start" screen its waves wait for.</summary>
    public static void BuildTutorialLevel()
    {
        var tutorial = TutorialManager();
        var player = TutorialPlayer(Vector3.zero, tutorial);
        PauseMenu();
        EnemyParts.KillFeedback();
        TutorialEnemies(tutorial, player.GetComponent<PlayerManager>());
        WorldParts.LoadingScreen();
    }

    /// <summary>The tutorial's end popup (hidden at start) with its button back to the menu loader, and the camera
    /// it shows then.</summary>
    public static Tutorial_Manager TutorialManager()
    {
        var root = Part.New("Tutorial_Manager");
        var popup = Part.New("Popup", root);
        Part.Add<UILabel>(popup, l => l.text = "Tutorial complete");
        var cam = Part.New("CutsceneCamera", root);
        var manager = Part.Add<Tutorial_Manager>(root, m =>
        {
            m.popupPanel = popup;
            m.button = HudParts.IngameButton("Continue", popup);
            m.cutsceneCamera = Part.Add<Camera>(cam);
            m.menuLoaderID = Levels.Boot;
        });
        Part.Activate(root);
        return manager;
    }

    /// <summary>The tutorial's player: as the play level's, with the tutorial health (its death ends in the popup), a
    /// pistol and an AK at a fixed upgrade level and a fixed armour, none of them read from PlayerPrefs.</summary>
    public static GameObject TutorialPlayer(Vector3 position, Tutorial_Manager tutorial)
    {
        var hud = HudParts.Hud();
        PlayerParts.MainCamera(position);
        PlayerParts.Swipe();
        if (!Audio_TauntManager.Instance) Part.Activate(Part.Add<Audio_TauntManager>(Part.New("Audio_TauntManager")).gameObject);
        var deathCam = Part.New("DeathCamera");
        Part.Add<Camera>(deathCam);
        Part.Add<AudioListener>(deathCam);
        var deathScript = Part.Add<Player_DeathCamera>(deathCam);
        Part.Activate(deathCam);
        var ragdoll = Part.New("PlayerRagdoll");
        var model = Part.New("Mesh", ragdoll);
        var ragdollScript = Part.Add<RagdollController>(ragdoll, r => { r.modelMesh = model.transform; r.modelRenderer = Part.Add<SkinnedMeshRenderer>(model); });

        var go = Part.New("Player", null, "Player");
        go.layer = PlayerParts.PlayerLayer;
        go.transform.position = position;
        Part.Add<CharacterController>(go, c => c.center = new Vector3(0f, 1f, 0f));
        Part.Add<NavMeshAgent>(go);
        var mesh = Part.New("Mesh", go);
        var anim = Part.Add<Animation>(mesh);
        foreach (var c in PlayerParts.BodyClips) anim.AddClip(Part.Clip(c), c);
        foreach (var c in WeaponParts.WeaponClips()) anim.AddClip(Part.Clip(c), c);
        var shoulderR = Part.New("RightShoulder", mesh).transform;
        var shoulderL = Part.New("LeftShoulder", mesh).transform;
        var manager = Part.Add<PlayerManager>(go, m => m.MeleeRange = 2f);
        var controller = Part.Add<TP_Controller>(go, c => c.moveJoystick = HudParts.Get<Joystick>("Joystick"));
        Part.Add<TP_Motor>(go);
        Part.Add<TP_Animator>(go, a => { a.MeshTransform = mesh.transform; a.RightShoulder = shoulderR; a.LeftShoulder = shoulderL; });
        Part.Add<HeadLookController>(go);
        Part.Add<Targeting>(go, t =>
        {
            t.Crosshair = HudParts.Get<UISprite>("Crosshair");
            t.EnemyLayers = 1 << PlayerParts.EnemyLayer; t.AimEnemyLayers = 1 << PlayerParts.EnemyLayer; t.VisibilityLayers = 1;
        });
        Part.Add<Tutorial_PlayerHealth>(go, h =>
        {
            h.maxHealth = 100; h.controller = controller; h.ManagerScript = manager; h.tutorialManager = tutorial;
            h.healthBar = HudParts.Get<UISlider>("HealthBar"); h.YouDied = HudParts.Get<UISprite>("YouDied");
            h.deathCamera = deathScript; h.Mesh = mesh.transform; h.boneMeshParent = mesh.transform; h.Ragdoll = ragdollScript;
        });
        var hand = Part.New("RightHand", go);
        hand.transform.localPosition = new Vector3(0.3f, 1.4f, 0.5f);
        var guns = new[] { "Weapon_Pistol", "Weapon_AK" };
        var slots = new WeaponSlot[guns.Length];
        for (int i = 0; i < guns.Length; i++)
        {
            int id = i;
            slots[i] = Part.Add<Tutorial_PlayerWeaponSlot>(Part.New("WeaponSlot" + i, hand), s =>
            {
                s.SlotID = id; s.WeaponPrefab = WeaponParts.GunPrefab(guns[id]); s.weaponIconRoot = HudParts.Get<Transform>("WeaponIcons").gameObject;
            });
        }
        Part.Add<WeaponSelection>(go, w => w.weaponSlots = slots);
        WeaponParts.Melee(go);
        Part.Add<Tutorial_PlayerArmorSlot>(Part.New("ArmorSlot", go), a => { a.ArmorPrefab = WeaponParts.ArmorPrefabs()[0]; a.hudArmorBar = HudParts.Get<UISlider>("ArmorBar"); });
        Part.Activate(go);
        if (!hud.activeSelf) Part.Activate(hud);
        return go;
    }

    /// <summary>The tutorial's enemy registry and wave director: at its fake rank 5 it runs two waves and a boss wave
    /// (eventCount = the regular waves, so the boss wave is the last), then hides the HUD and shows the end popup.</summary>
    public static Tutorial_EnemySpawnManager TutorialEnemies(Tutorial_Manager tutorial, PlayerManager player)
    {
        var spawners = new[]
        {
            EnemyParts.Spawner(new Vector3(-15f, 0f, 20f), new Vector3(-12f, 0f, 16f)),
            EnemyParts.Spawner(new Vector3(15f, 0f, 20f), new Vector3(12f, 0f, 16f))
        };
        var melee = EnemyParts.Prefab("Melee");
        var swat = EnemyParts.Prefab("Swat");
        var waves = new[] { EnemyParts.Wave("Tutorial_Melee", 2, melee, melee), EnemyParts.Wave("Tutorial_Swat", 2, swat, melee) };
        var root = Part.New("TutorialEnemies");
        root.transform.position = new Vector3(0f, 0f, 20f);
        Part.Add<EnemyManager>(root);
        var director = Part.Add<Tutorial_EnemySpawnManager>(root, m =>
        {
            m.tutorialManager = tutorial; m.playerManager = player; m.SpawnPoints = spawners;
            m.fakePlayerRank = 5; m.eventCount = waves.Length;
            m.spawnEvents = new[]
            {
                EnemyParts.Ranks(0, 4, new GameObject[0], EnemyParts.Wave("Boss_Rank0", 1, swat)),
                EnemyParts.Ranks(5, 5, waves, EnemyParts.Wave("Tutorial_Boss", 2, EnemyParts.Boss("SwatShield"), melee))
            };
            m.waveMesssage = EnemyParts.WaveBanner("WaveMessage");
            m.bossWaveMessage = EnemyParts.WaveBanner("BossWaveMessage");
        });
        Part.Activate(root);
        return director;
    }

    /// <summary>The pause menu (after the player): its open button on the HUD, hiding the HUD's anchors, and a panel
    /// with score, daily bonus, resume and main menu; the level's DailyGoalManager sits on its root.</summary>
    public static GameObject PauseMenu()
    {
        var root = Part.New("PauseMenu");
        Part.Add<DailyGoalManager>(root, m => m.Goals = new[]
        {
            Goal(DailyGoalManager.Counter.EnemiesKilled, 6),
            Goal(DailyGoalManager.Counter.EnemiesKilledWithHeadshots, 2),
            Goal(DailyGoalManager.Counter.BarrelsDestroyed, 1)
        });
        var open = HudParts.Button("PauseButton", HudParts.Hud());
        open.AddComponent<AudioSource>().clip = new AudioClip { name = "pause" };
        Part.Add<PauseMenu_OpenButton>(open);
        var anchors = Anchors();
        Part.Add<PauseMenu_DisableOnPopup>(Part.New("HideHud", root), d => d.guiAnchors = anchors);

        var panel = Part.New("Panel", root);
        Part.Add<PauseMenu_MenuElement>(panel, e => e.DisableDelay = 0f);
        Part.Add<PauseMenu_ScoreText>(Part.New("Score", panel), s => s.gui = s.gameObject.AddComponent<GUIText>());
        var bonus = Part.New("DailyBonus", panel);
        Part.Add<PauseMenu_DailyBonus>(bonus, b =>
        {
            b.BonusText = Part.New("Label", bonus).AddComponent<UILabel>();
            b.DefaultTexture = Part.New("Default", bonus).AddComponent<UISprite>();
            b.CompletedTexture = Part.New("Completed", bonus).AddComponent<UISprite>();
        });
        var resume = HudParts.Button("Resume", panel);
        Part.Add<PauseMenu_Button>(resume);
        Part.Add<PauseMenu_CloseButton>(resume);
        var mainMenu = HudParts.Button("PauseMainMenu", panel);
        Part.Add<PauseMenu_MainMenu>(mainMenu, m => m.button = Part.Add<PauseMenu_Button>(mainMenu));

        return Part.Activate(root);
    }

    /// <summary>The daily-goal menu (a menu-level part: its close debounce runs on scaled time and clicks through
    /// MainMenu_ButtonAudio): a GUITexture button that opens the goal list, whose close button hides it.</summary>
    public static GameObject DailyGoalMenu()
    {
        var root = Part.New("DailyGoals");
        if (MainMenu_ButtonAudio.Instance == null)
        {
            root.AddComponent<AudioSource>();
            Part.Add<MainMenu_ButtonAudio>(root);
        }
        var list = Part.New("GoalList", root);
        var close = Part.New("Close", list);
        Part.Add<GUITexture>(close, t => t.pixelInset = new Rect(800, 500, 100, 100));
        Part.Add<DailyGoal_CloseMenu>(close, c => c.ClickAudio = new AudioClip { name = "click" });
        Part.Add<GUITexture>(root, t => t.pixelInset = new Rect(430, 100, 100, 60));
        Part.Add<DailyGoal_Menu>(root, m => m.MenuElements = new[] { list });
        return Part.Activate(root);
    }

    static DailyGoalManager.Goal Goal(DailyGoalManager.Counter counter, int target)
    {
        return new DailyGoalManager.Goal { counter = counter, Target = target };
    }

    /// <summary>The game-over menu: hidden panel with play-again and main-menu buttons (needs the player at its Start).</summary>
    public static GameOver_Menu GameOverMenu()
    {
        var root = Part.New("GameOver");
        var panel = Part.New("Panel", root);
        var menu = Part.Add<GameOver_Menu>(root, g =>
        {
            g.MenuObjects = new[] { panel };
            g.PlayAgainButton = HudParts.IngameButton("PlayAgain", panel);
            g.MainMenuButton = HudParts.IngameButton("MainMenu", panel);
            g.MainMenuLevelID = Levels.Menu;
        });
        Part.Activate(root);
        return menu;
    }
}
