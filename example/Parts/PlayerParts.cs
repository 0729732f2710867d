// Scene parts: the player as the play level holds it (body, controller, motor, animator, targeting, health
// and armour, weapon slots, handbag), the main camera that orbits it, swipe look, and the death camera.
using UnityEngine;

public static class PlayerParts
{
    /// <summary>Layers of the level: enemy bodies and the player (walls stay on Default).</summary>
    public const int EnemyLayer = 8, PlayerLayer = 9;
    /// <summary>Name (and PlayerPrefs key) of the settings checkbox that inverts the look.</summary>
    public const string InvertCheckBoxName = MenuParts.InvertKey;
    public const int SlotCount = 3;
    public static readonly string[] BodyClips =
    {
        "idle", "idle2", "idle3", "walkForward", "runForward", "walkBackward", "runBackward",
        "strafeLeft", "strafeRight", "strafeLeftForward", "strafeRightForward", "switchWeapon",
    };

    public static void AddToPlayLevel()
    {
        Player(Vector3.zero);
    }

    /// <summary>The player at a position with the main camera, swipe look and the HUD (built if not yet).
    /// Slot 0 holds the pistol unless a weapon is saved for it; the body's armour is used unless one is saved.</summary>
    public static GameObject Player(Vector3 position)
    {
        var hud = HudParts.Hud();
        MainCamera(position);
        var deathCam = Part.New("DeathCamera");
        Part.Add<Camera>(deathCam);
        Part.Add<AudioListener>(deathCam);
        var deathScript = Part.Add<Player_DeathCamera>(deathCam);
        Part.Activate(deathCam);
        Swipe();
        if (!Audio_TauntManager.Instance) Taunts();

        var go = Part.New("Player", null, "Player");
        go.layer = PlayerLayer;
        go.transform.position = position;
        Part.Add<CharacterController>(go, c => { c.center = new Vector3(0f, 1f, 0f); });
        Part.Add<NavMeshAgent>(go);
        var mesh = Part.New("Mesh", go);
        var anim = Part.Add<Animation>(mesh);
        foreach (var c in BodyClips)
        {
            var clip = Part.Clip(c);
            clip.wrapMode = c == "switchWeapon" ? WrapMode.Once : WrapMode.Loop;
            anim.AddClip(clip, c);
        }
        foreach (var c in WeaponParts.WeaponClips()) anim.AddClip(Part.Clip(c), c);
        var shoulderR = Part.New("RightShoulder", mesh).transform;
        var shoulderL = Part.New("LeftShoulder", mesh).transform;

        var manager = Part.Add<PlayerManager>(go, m => { m.MeleeRange = 2f; });
        var controller = Part.Add<TP_Controller>(go, c => { c.moveJoystick = HudParts.Get<Joystick>("Joystick"); });
        Part.Add<TP_Motor>(go);
        Part.Add<TP_Animator>(go, a => { a.MeshTransform = mesh.transform; a.RightShoulder = shoulderR; a.LeftShoulder = shoulderL; });
        Part.Add<HeadLookController>(go);
        Part.Add<Targeting>(go, t =>
        {
            t.Crosshair = HudParts.Get<UISprite>("Crosshair");
            t.EnemyLayers = 1 << EnemyLayer; t.AimEnemyLayers = 1 << EnemyLayer; t.VisibilityLayers = 1;
        });
        Part.Add<AudioSource>(go);
        var armor = Part.Add<PlayerArmor>(go, a => { a.ArmorBar = HudParts.Get<UISlider>("ArmorBar"); a.ArmorDepletedSound = new AudioClip { name = "armorDepleted" }; });
        Part.Add<PlayerHealth>(go, h =>
        {
            h.maxHealth = 100; h.controller = controller; h.Armor = armor; h.ManagerScript = manager;
            h.healthBar = HudParts.Get<UISlider>("HealthBar"); h.YouDied = HudParts.Get<UISprite>("YouDied");
            h.deathCamera = deathScript; h.Mesh = mesh.transform; h.boneMeshParent = mesh.transform; h.Ragdoll = Ragdoll();
        });

        var hand = Part.New("RightHand", go);
        hand.transform.localPosition = new Vector3(0.3f, 1.4f, 0.5f);
        var slots = new WeaponSlot[SlotCount];
        for (int i = 0; i < SlotCount; i++)
        {
            int id = i;
            slots[i] = Part.Add<WeaponSlot>(Part.New("WeaponSlot" + i, hand), s =>
            {
                s.SlotID = id; s.WeaponPrefabs = WeaponParts.GunPrefabs(); s.weaponIconRoot = HudParts.Get<Transform>("WeaponIcons").gameObject;
                if (id == 0) s.WeaponPrefab = WeaponParts.GunPrefab("Weapon_Pistol");
            });
        }
        Part.Add<WeaponSelection>(go, w => { w.weaponSlots = slots; });
        WeaponParts.Melee(go);
        Part.Add<ArmorSlot>(Part.New("ArmorSlot", go), a => { a.ArmorPrefabs = WeaponParts.ArmorPrefabs(); a.hudArmorBar = HudParts.Get<UISlider>("ArmorBar"); });

        var ring = Part.New("PickupRing", go);
        Part.Add<iTweenEvent>(ring, e => { e.tweenName = "scale"; });
        Part.Add<iTweenEvent>(ring, e => { e.tweenName = "fade"; });
        Part.Add<PlayerItemPickupFX>(go, f => { f.PickupRing = ring; });

        Part.Activate(go);
        if (!hud.activeSelf) Part.Activate(hud);
        return go;
    }

    /// <summary>The main camera with the orbit script; it finds the player by tag when it starts.</summary>
    public static GameObject MainCamera(Vector3 position)
    {
        var cam = Part.New("Main Camera", null, "MainCamera");
        cam.transform.position = position + new Vector3(0f, 2f, -4f);
        Part.Add<Camera>(cam);
        Part.Add<AudioListener>(cam);
        Part.Add<CameraTest>(cam);
        return Part.Activate(cam);
    }

    /// <summary>Swipe look with the settings checkbox that inverts it (its state saved under its name).</summary>
    public static SwipeLook Swipe()
    {
        var go = Part.New("SwipeLook");
        var box = Part.New(InvertCheckBoxName, go);
        var check = Part.Add<SettingsMenu_CheckBox>(box, c => { c.checkBox = Part.Add<UICheckbox>(box); c.EnabledByDefault = false; });
        var swipe = Part.Add<SwipeLook>(go, s => { s.InvertCheckBox = check; });
        Part.Activate(go);
        return swipe;
    }

    /// <summary>The taunts the player's hits (and the enemies' deaths) play.</summary>
    static void Taunts()
    {
        var go = Part.New("Audio_TauntManager");
        Part.Add<AudioSource>(go);
        Part.Add<Audio_TauntManager>(go, a =>
        {
            a.HeadshotTaunts = new[] { new AudioClip { name = "tauntHeadshot" } };
            a.EnemyKilledTaunts = new[] { new AudioClip { name = "tauntKill" } };
            a.PlayerHitTaunts = new[] { new AudioClip { name = "tauntHit" } };
        });
        Part.Activate(go);
    }

    /// <summary>The Harlem Shake dancer: each body part shakes to its own clip on its own layer.</summary>
    public static GameObject Dancer(Vector3 position)
    {
        var go = Part.New("HarlemShake");
        go.transform.position = position;
        var anim = Part.Add<Animation>(go);
        var parts = new System.Collections.Generic.List<AnimationPartProperties>();
        string[] names = { "shakeHead", "shakeHips" };
        for (int i = 0; i < names.Length; i++)
        {
            var clip = Part.Clip(names[i]);
            clip.wrapMode = WrapMode.Loop;
            anim.AddClip(clip, names[i]);
            parts.Add(new AnimationPartProperties { mixingTransform = Part.New(names[i] + "Bone", go).transform, mixingAnimation = clip, speed = 1f + i * 0.5f });
        }
        Part.Add<HarlemShake_Animator>(go, h => { h.animations = parts; });
        return Part.Activate(go);
    }

    /// <summary>The player's ragdoll: kept inactive until PlayerHealth.Kill enables it.</summary>
    static RagdollController Ragdoll()
    {
        var go = Part.New("PlayerRagdoll");
        var model = Part.New("Mesh", go);
        return Part.Add<RagdollController>(go, r => { r.modelMesh = model.transform; r.modelRenderer = Part.Add<SkinnedMeshRenderer>(model); });
    }
}
