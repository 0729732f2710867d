// Scene parts: EnemyParts. The enemies of the five kinds as their prefabs would hold them, the enemy registry, the
// waves of the play level with their spawners, and the objective the enemies attack.
using UnityEngine;

public static class EnemyParts
{
    /// <summary>Layers: enemy bodies (tag "Enemy", PlayerParts.EnemyLayer) and enemy heads (tag "EnemyHead"). Walls stay on Default.</summary>
    public const int EnemyLayer = PlayerParts.EnemyLayer, EnemyHeadLayer = 10;
    public const int EnemyMask = 1 << EnemyLayer, EnemyHeadMask = 1 << EnemyHeadLayer;
    public static readonly string[] Kinds = { "Melee", "Officer", "Swat", "SwatShield", "SwatSniper" };

    // Every clip name Enemy_Animator, the controllers and the weapons play.
    static readonly string[] ClipNames = { "cheer1", "idle", "walkForward", "runForward", "walkBackward", "runBackward",
        "strafeLeft", "strafeRight", "strafeLeftForward", "strafeRightForward", "fire1hand", "melee1", "melee2", "fireSPAS",
        "fireSweeper", "fireRifle", "fireAA12M14", "reloadRifle", "hit1", "hit2", "meleeHit" };

    /// <summary>The enemy registry and the wave director, awake before any enemy. The director runs the given waves
    /// (none: it stays off) through the spawners already built, showing the wave and boss banners.</summary>
    public static GameObject EnemyManager(EnemySpawnManager.RankedSpawnEvent[] waves = null, HUD_EnemyWaveMessage waveMessage = null, HUD_EnemyWaveMessage bossMessage = null)
    {
        var root = Part.New("EnemyManager");
        Part.Add<EnemyManager>(root);
        var player = GameObject.FindWithTag("Player");
        var spawnManager = Part.Add<EnemySpawnManager>(root, m =>
        {
            m.playerManager = player != null ? player.GetComponent<PlayerManager>() : null;
            m.spawnEvents = waves ?? new EnemySpawnManager.RankedSpawnEvent[0];
            m.SpawnPoints = Object.FindObjectsOfType<EnemySpawner>();
            m.waveMesssage = waveMessage;
            m.bossWaveMessage = bossMessage;
        });
        spawnManager.enabled = waves != null;
        return Part.Activate(root);
    }

    /// <summary>One wave of a rank: an event prefab that spawns these enemy prefabs and ends after CompleteKills kills.</summary>
    public static GameObject Wave(string name, int completeKills, params GameObject[] enemyPrefabs)
    {
        var go = Part.Prefab(name);
        Part.Add<EnemyEventSpawn>(go, e => { e.CompleteKills = completeKills; e.spawnDelay = 1f; e.EnemyPrefabs = enemyPrefabs; });
        return go;
    }

    /// <summary>The waves for a range of ranks, with their boss waves.</summary>
    public static EnemySpawnManager.RankedSpawnEvent Ranks(int min, int max, GameObject[] events, params GameObject[] bosses)
    {
        return new EnemySpawnManager.RankedSpawnEvent { minRank = min, maxRank = max, eventPrefabs = events, bossEventPrefabs = bosses };
    }

    /// <summary>A wave or boss banner: its object scales in (tween group 0) and out (group 1).</summary>
    public static HUD_EnemyWaveMessage WaveBanner(string name)
    {
        var go = Part.New(name);
        var banner = Part.New("Banner", go);
        Part.Add<UILabel>(banner, l => l.text = name);
        Part.Add<TweenScale>(banner, t => { t.tweenGroup = 0; t.duration = 0.5f; t.enabled = false; });
        Part.Add<TweenScale>(banner, t => { t.tweenGroup = 1; t.duration = 0.5f; t.enabled = false; });
        var message = Part.Add<HUD_EnemyWaveMessage>(go, m => m.tweenableObject = banner);
        Part.Activate(go);
        return message;
    }

    /// <summary>A spawn point: enemies appear at it and walk out to its exit through its two doors.</summary>
    public static EnemySpawner Spawner(Vector3 position, Vector3 exit)
    {
        var go = Part.New("EnemySpawner");
        go.transform.position = position;
        var target = Part.New("MoveTarget", go);
        target.transform.position = exit;
        var doors = new GameObject[2];
        for (int i = 0; i < doors.Length; i++)
        {
            doors[i] = Part.New("Door" + i, go);
            Part.Add<iTweenEvent>(doors[i], e => e.tweenName = "open");
            Part.Add<iTweenEvent>(doors[i], e => e.tweenName = "close");
        }
        Part.Add<AudioSource>(go);
        var spawner = Part.Add<EnemySpawner>(go, s =>
        {
            s.MoveTarget = target.transform; s.Doors = doors;
            s.OpenSound = new AudioClip { name = "doorOpen" }; s.CloseSound = new AudioClip { name = "doorClose" };
        });
        Part.Activate(go);
        return spawner;
    }

    /// <summary>The snipers of the level, facing its middle (the world origin, where the player starts), brought out 3 s
    /// after the start and back 10 s after each death.</summary>
    public static EnemySniperManager Snipers(params Vector3[] positions)
    {
        var go = Part.New("EnemySniperManager");
        var snipers = new EnemyController[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            snipers[i] = Enemy("SwatSniper", positions[i]).GetComponent<EnemyController>();
            snipers[i].transform.rotation = Quaternion.LookRotation(new Vector3(-positions[i].x, 0f, -positions[i].z));
        }
        var manager = Part.Add<EnemySniperManager>(go, m => m.Snipers = snipers);
        Part.Activate(go);
        return manager;
    }

    /// <summary>The objective the enemies wear down, its health bar and its screen icon (under a UIRoot).</summary>
    public static TargetObjectiveHealth Objective(Vector3 position, bool repairable)
    {
        var ui = Part.New("ObjectiveUI");
        Part.Add<UIRoot>(ui);
        var bar = Part.Add<UISprite>(Part.New("ObjectiveHealthBar", ui));
        var go = Part.New("Objective");
        go.transform.position = position;
        Part.Add<NavMeshAgent>(go, a => a.enabled = false);
        var ring = Part.Add<MeshRenderer>(Part.New("StatueRing", go));
        var objective = Part.Add<TargetObjectiveHealth>(go, o =>
        {
            o.Repairable = repairable; o.MaxHealth = 100f; o.EnemyLayers = EnemyMask; o.HealthBar = bar; o.StatueRing = ring;
        });
        var icon = Part.New("ObjectiveIcon", ui);
        Part.Add<HUD_ObjectiveIcon>(icon, h => { h.Objective = objective; h.gui = Part.Add<UISprite>(icon); });
        Part.Activate(ui);
        Part.Activate(go);
        return objective;
    }

    /// <summary>The objective-lost cutscene of level 1 (or 3): a camera on the objective and its destroyed model.</summary>
    public static MonoBehaviour FailCutscene(TargetObjectiveHealth objective, bool level3 = false)
    {
        var go = Part.New(level3 ? "Level3_ObjectiveFailCutscene" : "Level1_ObjectiveFailCutscene");
        var cam = Part.Add<Camera>(Part.New("CutsceneCamera", go));
        var wreck = Part.New("DestroyedObjective", go);
        wreck.transform.position = objective.transform.position + Vector3.up;
        Part.Add<BoxCollider>(wreck);
        Part.Add<Rigidbody>(wreck, r => r.isKinematic = true);
        var scenes = new[] { new CutsceneCamera { Objective = objective, DestroyedObjective = wreck, Cam = cam } };
        var failed = Part.Add<UISprite>(Part.New("ObjectiveFailed", go));
        MonoBehaviour c = level3
            ? (MonoBehaviour)Part.Add<Level3_ObjectiveFailCutscene>(go, l => { l.Cutscenes = scenes; l.ObjectiveFailed = failed; })
            : Part.Add<Level1_ObjectiveFailCutscene>(go, l => { l.Cutscenes = scenes; l.ObjectiveFailed = failed; });
        Part.Activate(go);
        return c;
    }

    /// <summary>A kill zone: KillEnemiesCollider or EnemySpawnerDeathTrigger (triggers), or KillEnemiesColliderFoReal
    /// (a solid body that enemies run into). Zones are on the Ignore Raycast layer, so no shot or sight line stops at
    /// them. The solid zone's body is on its parent: a dying enemy's ragdoll pushes what its ray hits (the Ignore
    /// Raycast layer is out of it) or a collider's own body, so the zone stays where it is placed.</summary>
    public static GameObject KillZone(string script, Vector3 position, Vector3 size)
    {
        var go = Part.New(script);
        go.transform.position = position;
        bool solid = script == "KillEnemiesColliderFoReal";
        var zone = solid ? Part.New("Zone", go) : go;
        zone.layer = 2;
        Part.Add<BoxCollider>(zone, b => { b.size = size; b.isTrigger = !solid; });
        if (solid)
        {
            Part.Add<Rigidbody>(go, r => r.useGravity = false);
            Part.Add<KillEnemiesColliderFoReal>(zone);
        }
        else if (script == "KillEnemiesCollider") Part.Add<KillEnemiesCollider>(go);
        else Part.Add<EnemySpawnerDeathTrigger>(go);
        return Part.Activate(go);
    }

    /// <summary>A live enemy of a kind (Melee, Officer, Swat, SwatShield, SwatSniper), woken at the position.
    /// Like a wave's copy, its controller hides it on its first frame until Spawn brings it out of a spawner.
    /// The weapon defaults to the kind's own; any of Pistol, Machinegun, SMG, Shotgun, Sniper, RPG, Melee (the melee
    /// enemy also has its hand, Enemy_Melee_OneHand, which takes over when the player is within reach).</summary>
    public static GameObject Enemy(string kind, Vector3 position, string weapon = null)
    {
        var go = Build(kind, weapon, null);
        go.transform.position = position;
        return Part.Activate(go);
    }

    /// <summary>An enemy prefab for a wave (never runs itself). The Swat levels up with the player's rank
    /// (EnemyLevelUp): from rank 2 it is tougher, faster, worth more and carries a shotgun.</summary>
    public static GameObject Prefab(string kind, string weapon = null)
    {
        return Build(kind, weapon, Part.Prefab("Enemy_" + kind));
    }

    const int Solid = ~(EnemyMask | EnemyHeadMask | (1 << 2));

    static string DefaultWeapon(string kind)
    {
        switch (kind)
        {
            case "Melee":
            case "Officer": return "Pistol";
            case "Swat": return "Machinegun";
            case "SwatShield": return "SMG";
            default: return "Sniper";
        }
    }

    static GameObject Build(string kind, string weapon, GameObject go)
    {
        weapon = weapon ?? DefaultWeapon(kind);
        var player = GameObject.FindWithTag("Player");
        int playerMask = player != null ? 1 << player.layer : 0;
        int solid = Solid;
        if (go == null) go = Part.New("Enemy_" + kind, null, "Enemy");
        go.tag = "Enemy";
        go.layer = EnemyLayer;

        // Body: the mesh with its animations, a hand for the gun, the head collider, critical-hit stars.
        var mesh = Part.New("Mesh", go);
        var anim = Part.Add<Animation>(mesh);
        foreach (var n in ClipNames) anim.AddClip(Part.Clip(n), n);
        var spine = Part.New("BottomSpine", mesh);
        spine.transform.localPosition = new Vector3(0f, 1f, 0f);
        var hand = Part.New("Hand", mesh);
        hand.transform.localPosition = new Vector3(0.3f, 1.3f, 0.4f);
        var head = Part.New("Head", go, "EnemyHead");
        head.layer = EnemyHeadLayer;
        head.transform.localPosition = new Vector3(0f, 1.8f, 0f);
        var headCollider = Part.Add<SphereCollider>(head, c => c.radius = 0.25f);
        var stars = Part.New("CriticalHitStars", go);
        Part.Add<iTweenEvent>(stars, e => e.tweenName = "rotate");

        Part.Add<CapsuleCollider>(go, c => { c.center = new Vector3(0f, 0.8f, 0f); c.height = 1.6f; c.radius = 0.4f; });
        Part.Add<Rigidbody>(go, r => { r.isKinematic = true; r.useGravity = false; });
        Part.Add<NavMeshAgent>(go, a => a.speed = 3.5f);
        Part.Add<HeadLookController>(go);

        // Death: a ragdoll of the same mesh; it leaves the enemy on waking and hides itself until a death.
        var ragdollGo = Part.New("Ragdoll", go);
        var ragdollMesh = Part.New("Mesh", ragdollGo);
        Part.Add<Rigidbody>(ragdollMesh);
        var ragdoll = Part.Add<RagdollController>(ragdollGo, r =>
        {
            r.killTimer = 5f;
            r.modelMesh = ragdollMesh.transform;
            r.modelRenderer = ragdollMesh.AddComponent<SkinnedMeshRenderer>();
            r.DieSoundClips = new[] { new AudioClip { name = "die" } };
        });
        Part.Add<AudioSource>(ragdollGo);

        Part.Add<EnemyHealth>(go, h =>
        {
            h.myMesh = mesh.transform;
            h.boneMesh = mesh.transform;
            h.HeadCollider = headCollider;
            h.Ragdoll = ragdoll;
            h.CriticalHitStars = stars;
            h.HasShield = kind == "SwatShield";
            h.PointsForKillingMe = kind == "Melee" ? 1 : 2;
        });
        Part.Add<Enemy_Animator>(go, a =>
        {
            a.MeshTransform = mesh.transform;
            a.BottomSpine = spine.transform;
            a.BulletHit = new[] { "hit1", "hit2" };
            a.MeleeHit = "meleeHit";
        });
        Part.Add<Enemy_Sensor_Vision>(go, v => v.LayersChecked = solid & ~playerMask);
        Part.Add<Enemy_Sensor_Hearing>(go, h => h.EnemyLayers = EnemyMask);
        if (kind != "SwatSniper")
        {
            Part.Add<EnemySteering_MoveToPos>(go);
            Part.Add<EnemySteering_Wander>(go);
        }

        // The Swat prefab's level-up starts before its controller, which keeps the agent speed it finds then.
        var levelUp = go.transform.parent != null && kind == "Swat" && weapon == "Machinegun" ? Part.Add<EnemyLevelUp>(go) : null;

        // The controller, after the parts it looks up in its Awake.
        switch (kind)
        {
            case "Melee":
                Part.Add<EnemyController_Melee>(go, c => c.DefaultState = EnemyController.EnemyState.Follow);
                break;
            case "Officer":
                Part.Add<EnemyController_Officer>(go, c => { c.DefaultState = EnemyController.EnemyState.Move; c.AttackDistance = 8f; });
                break;
            case "Swat":
                Part.Add<EnemyController_Swat>(go, c => { c.DefaultState = EnemyController.EnemyState.Wander; c.ReloadAnimation = "reloadRifle"; c.AttackDistance = 10f; });
                break;
            case "SwatShield":
                Part.Add<EnemyController_SwatShield>(go, c => { c.DefaultState = EnemyController.EnemyState.Follow; c.ReloadAnimation = "reloadRifle"; c.AttackDistance = 8f; });
                break;
        }

        var gun = Weapon(weapon, go, hand, solid, playerMask);
        if (kind == "Melee" && weapon != "Melee") Weapon("Melee", go, hand, solid, playerMask);
        if (kind == "SwatSniper")
            Part.Add<EnemyController_SwatSniper>(go, c => c.Weapon = gun.GetComponent<Weapon_Enemy_Sniper>());
        if (levelUp != null)
            levelUp.levelUps = new[]
            {
                new LevelUp { Level = 0, WeaponScript = gun.GetComponent<Weapon_Enemy_Machinegun>(), maxHealth = 100, critTreshold = 10, speed = 3.5f, score = 2 },
                new LevelUp { Level = 2, WeaponScript = Weapon("Shotgun", go, hand, solid, 0).GetComponent<Weapon_Enemy_Shotgun>(), maxHealth = 150, critTreshold = 15, speed = 4.5f, score = 4 },
            };
        return go;
    }

    /// <summary>The weapon child: the script on a child of the enemy, its mesh (with muzzle and flash) going to the hand.</summary>
    static GameObject Weapon(string weapon, GameObject enemy, GameObject hand, int solid, int playerMask)
    {
        var w = Part.New("Weapon_" + weapon, enemy);
        if (weapon == "Melee")
        {
            Part.Add<AudioSource>(w);
            Part.Add<Enemy_Melee_OneHand>(w, m =>
            {
                m.LayersChecked = playerMask;
                m.FireAnimationName = "melee1";
                m.MeleeClips = new[] { new AudioClip { name = "melee" } };
            });
            return w;
        }
        var meshGo = Part.New("WeaponMesh", w);
        var muzzle = Part.New("Muzzle", meshGo);
        muzzle.transform.localPosition = new Vector3(0f, 0f, 0.5f);
        var flash = Part.New("MuzzleFlash", muzzle);
        Part.Add<MeshRenderer>(flash);
        var tracer = Part.Add<ParticleEmitter>(w);
        Part.Add<AudioSource>(w, a => a.clip = new AudioClip { name = "shot" });
        Transform mt = meshGo.transform, ht = hand.transform, mz = muzzle.transform, fl = flash.transform;
        switch (weapon)
        {
            case "Pistol":
                Part.Add<Weapon_Enemy_Pistol>(w, g => { g.WeaponTransform = mt; g.HandTransform = ht; g.MuzzleTransform = mz; g.MuzzleFlash = fl; g.Tracer = Tracer(w); g.FireAnimationName = "fire1hand"; g.LayersChecked = solid; });
                break;
            case "Machinegun":
                Part.Add<Weapon_Enemy_Machinegun>(w, g => { g.WeaponTransform = mt; g.HandTransform = ht; g.MuzzleTransform = mz; g.MuzzleFlash = fl; g.Tracer = tracer; g.FireAnimationName = "fireRifle"; g.LayersChecked = solid; });
                break;
            case "SMG":
                Part.Add<Weapon_Enemy_SMG>(w, g => { g.WeaponTransform = mt; g.HandTransform = ht; g.MuzzleTransform = mz; g.MuzzleFlash = fl; g.Tracers = new[] { Tracer(w) }; g.FireAnimationName = "fireSweeper"; g.LayersChecked = solid; });
                break;
            case "Shotgun":
                Part.Add<Weapon_Enemy_Shotgun>(w, g => { g.WeaponTransform = mt; g.HandTransform = ht; g.MuzzleTransform = mz; g.MuzzleFlash = fl; g.Tracer = tracer; g.FireAnimationName = "fireSPAS"; g.LayersChecked = solid; });
                break;
            case "Sniper":
                Part.Add<LineRenderer>(w);
                var laser = Part.New("Laser", meshGo);
                Part.Add<Weapon_Enemy_Sniper>(w, g => { g.WeaponTransform = mt; g.HandTransform = ht; g.MuzzleTransform = mz; g.MuzzleFlash = fl; g.Tracer = tracer; g.LaserTransform = laser.transform; g.FireAnimationName = "fireRifle"; g.LayersChecked = solid; g.Range = 60f; });
                break;
            case "RPG":
                var rockets = new Weapon_Enemy_RPG_Rocket[2];
                for (int i = 0; i < rockets.Length; i++) rockets[i] = Rocket(w);
                Part.Add<Weapon_Enemy_RPG>(w, g => { g.WeaponTransform = mt; g.HandTransform = ht; g.MuzzleTransform = mz; g.rockets = rockets; g.FireAnimationName = "fireAA12M14"; g.Range = 20f; });
                break;
        }
        return w;
    }

    static WeaponTracers_Line Tracer(GameObject parent)
    {
        var t = Part.New("Tracer", parent);
        Part.Add<LineRenderer>(t);
        return Part.Add<WeaponTracers_Line>(t);
    }

    // A rocket of the enemy launcher's pool: inactive until fired; its explosion is a prefab.
    static Weapon_Enemy_RPG_Rocket Rocket(GameObject launcher)
    {
        var r = Part.New("Rocket", launcher);
        r.layer = 2;
        r.SetActive(false);
        Part.Add<SphereCollider>(r, c => c.radius = 0.4f);
        Part.Add<Rigidbody>(r, b => b.useGravity = false);
        var explosion = Part.Prefab("RocketExplosion");
        Part.Add<ExplosionSimple>(explosion, e => { e.ExplosionLayers = -1; e.explosionDamage = 40f; });
        return Part.Add<Weapon_Enemy_RPG_Rocket>(r, k => { k.Explosion = explosion; k.Speed = 30f; });
    }

    /// <summary>What a kill reports to, each built unless the level has it: the hit and taunt sounds, the score
    /// text, the headshot marker and the ammo packs an enemy may drop.</summary>
    public static void KillFeedback()
    {
        var root = Part.New("EnemyFeedback");
        if (!Object.FindObjectOfType<Audio_Hitmarker>())
            Part.Add<Audio_Hitmarker>(Sound("Audio_Hitmarker", root), a => { a.HeadshotClip = new AudioClip { name = "headshot", length = 1f }; a.HitmarkerClip = new AudioClip { name = "hitmarker", length = 0.2f }; });
        if (!Object.FindObjectOfType<Audio_TauntManager>())
            Part.Add<Audio_TauntManager>(Sound("Audio_TauntManager", root), a =>
            {
                a.HeadshotTaunts = new[] { new AudioClip { name = "tauntHeadshot" } };
                a.EnemyKilledTaunts = new[] { new AudioClip { name = "tauntKill" } };
                a.PlayerHitTaunts = new[] { new AudioClip { name = "tauntHit" } };
            });
        if (!Object.FindObjectOfType<HUD_ScoreText>())
            Part.Add<HUD_ScoreText>(Part.Add<UILabel>(Part.New("ScoreText", root)).gameObject);
        if (!Object.FindObjectOfType<HUD_HeadShot>())
        {
            var hs = Part.New("HeadShot", root);
            var sprite = Part.Add<UISprite>(hs, u => u.enabled = false);
            Part.Add<TweenAlpha>(hs, t => { t.from = 1f; t.to = 0f; t.duration = 1f; t.enabled = false; });
            Part.Add<HUD_HeadShot>(hs, h => h.sprite = sprite);
        }
        if (!Object.FindObjectOfType<AmmoPickupController>())
        {
            var packs = new AmmoPackPickup[3];
            for (int i = 0; i < packs.Length; i++)
            {
                var pack = Part.New("AmmoPack" + i, root);
                Part.Add<SphereCollider>(pack, c => { c.isTrigger = true; c.radius = 0.5f; });
                var tween = Part.New("Tween", pack);
                Part.Add<iTweenEvent>(tween, e => e.tweenName = "rotate");
                packs[i] = Part.Add<AmmoPackPickup>(pack, a => a.TweenObject = tween);
            }
            Part.Add<AmmoPickupController>(Sound("AmmoPickupController", root), a => a.AmmoPacks = packs);
        }
        Part.Activate(root);
    }

    static GameObject Sound(string name, GameObject parent)
    {
        var go = Part.New(name, parent);
        Part.Add<AudioSource>(go);
        return go;
    }

    /// <summary>A boss of a boss wave: an enemy prefab that drops ammo packs as its health goes down.</summary>
    public static GameObject Boss(string kind)
    {
        var go = Prefab(kind);
        go.name = "Boss_" + kind;
        Part.Add<Enemy_BossAmmoSpawner>(go);
        return go;
    }

    /// <summary>The defended target of level 5: its mesh reddens while enemies stand within its radius, and its legacy
    /// health bar (laid out for the screen size) shrinks; at zero it loads level 0.</summary>
    public static TargetHealth Target(Vector3 position)
    {
        var bar = WorldParts.GuiTexture("TargetHealthBar", new Rect(380, 590, 200, 20), true, false);
        var go = Part.New("TargetHealth");
        go.transform.position = position;
        var mesh = Part.Add<MeshRenderer>(Part.New("TargetMesh", go));
        var target = Part.Add<TargetHealth>(go, t => { t.TargetMesh = mesh; t.HealthBar = bar.guiTexture; t.EnemyLayers = EnemyMask; });
        Part.Activate(bar);
        Part.Activate(go);
        return target;
    }

    /// <summary>The play level's enemies: spawners with doors, the ranked waves (one Swat with a rocket launcher) and
    /// boss waves (their bosses drop ammo) with their banners, snipers on the roofs, the objective with its cutscene
    /// (level 3's in the second play level, which also has the defended target), and the kill zones.</summary>
    public static void AddToPlayLevel(bool secondLevel = false)
    {
        KillFeedback();
        for (int i = 0; i < 4; i++)
        {
            var corner = new Vector3(i % 2 == 0 ? -20f : 20f, 0f, i < 2 ? -20f : 20f);
            Spawner(corner, corner * 0.85f);
        }
        var melee = Prefab("Melee");
        var swat = Prefab("Swat");
        var officer = Prefab("Officer");
        var shield = Prefab("SwatShield");
        var rpg = Prefab("Swat", "RPG");
        rpg.name = "Enemy_SwatRPG";
        var bossShield = Boss("SwatShield");
        var bossMelee = Boss("Melee");
        var waves = new[]
        {
            Ranks(0, 2, new[] { Wave("Wave_Melee", 6, melee, melee, melee), Wave("Wave_Swat", 6, swat, rpg, officer) },
                Wave("Boss_Shield", 8, bossShield, bossShield, swat, officer)),
            Ranks(3, 100, new[] { Wave("Wave_Mixed", 10, melee, swat, officer, shield), Wave("Wave_Swat", 10, swat, swat, swat, officer) },
                Wave("Boss_Shield", 12, bossShield, bossShield, bossShield, swat), Wave("Boss_Melee", 12, bossMelee, bossMelee, bossMelee, officer)),
        };
        EnemyManager(waves, WaveBanner("WaveMessage"), WaveBanner("BossWaveMessage"));
        Snipers(new Vector3(-15f, 8f, 25f), new Vector3(15f, 8f, 25f));
        FailCutscene(Objective(new Vector3(0f, 0f, 12f), true), secondLevel);
        if (secondLevel) Target(new Vector3(0f, 0f, 0f));
        KillZone("KillEnemiesCollider", new Vector3(10f, 1f, 10f), new Vector3(4f, 2f, 4f));
        KillZone("EnemySpawnerDeathTrigger", new Vector3(-24f, 0f, -24f), new Vector3(4f, 4f, 4f));
        KillZone("KillEnemiesColliderFoReal", new Vector3(30f, 1f, 0f), new Vector3(2f, 2f, 10f));
    }
}
