// Scene parts: the world of the play level (the tap-to-start screen, coin pickups, burning barrels, bullseye
// targets, the sound setting they read) and the legacy GUITexture/GUIText objects laid out for the screen size.
using UnityEngine;

public static class WorldParts
{
    public static void AddToPlayLevel()
    {
        if (!Object.FindObjectOfType<HUD_LoadingScreen>()) LoadingScreen();
        SoundManager();
        Coins(3, new Vector3(5, 0, 5), new Vector3(-5, 0, 5), new Vector3(5, 0, -5), new Vector3(-5, 0, -5), new Vector3(0, 0, 10));
        Barrels(2, new Vector3(8, 0, 0), new Vector3(-8, 0, 0), new Vector3(0, 0, -8));
        Bullseyes(2, new Vector3(0, 1.5f, 15), new Vector3(4, 1.5f, 15), new Vector3(-4, 1.5f, 15));
    }

    /// <summary>The level's sound setting (read by bullseyes and explosions); not muted without a checkbox.</summary>
    public static Audio_SoundManager SoundManager()
    {
        var go = Part.New("Audio_SoundManager");
        var m = Part.Add<Audio_SoundManager>(go);
        Part.Activate(go);
        return m;
    }

    /// <summary>A manager that places the coins on free spawners (one at each point) and respawns them.</summary>
    public static CoinPickupManager Coins(int count, params Vector3[] spawnPoints)
    {
        var root = Part.New("CoinPickups");
        Part.Add<AudioSource>(root, a => a.clip = new AudioClip { name = "coin", length = 0.5f });
        var particles = Part.Add<ParticleEmitter>(Part.Prefab("CoinPickupParticles"), p => p.emit = false);
        var coins = new CoinPickup[count];
        for (int i = 0; i < count; i++)
        {
            var go = Part.New("Coin" + i, root);
            go.transform.position = spawnPoints[i % spawnPoints.Length];
            Part.Add<SphereCollider>(go, c => { c.isTrigger = true; c.center = new Vector3(0, 0.5f, 0); });
            coins[i] = Part.Add<CoinPickup>(go, c => c.PickupParticles = particles);
        }
        var m = Part.Add<CoinPickupManager>(root, c => { c.Coins = coins; c.Spawners = Spawners<CoinSpawner>(root, spawnPoints); });
        Part.Activate(root);
        return m;
    }

    /// <summary>A manager that places the barrels (tagged "Barrel", as the weapons look for) and respawns them.</summary>
    public static BarrelManager Barrels(int count, params Vector3[] spawnPoints)
    {
        var root = Part.New("Barrels");
        var explosion = Explosion();
        var barrels = new Barrel[count];
        for (int i = 0; i < count; i++)
        {
            var go = Part.New("Barrel" + i, root, "Barrel");
            go.transform.position = spawnPoints[i % spawnPoints.Length];
            Part.Add<CapsuleCollider>(go, c => { c.center = new Vector3(0, 0.6f, 0); c.height = 1.2f; c.radius = 0.4f; });
            Part.Add<AudioSource>(go);
            var mesh = Part.New("BarrelMesh", go);
            Part.Add<MeshRenderer>(mesh).material.color = new Color(0.4f, 0.3f, 0.2f);
            var burn = Part.Add<AudioSource>(Part.New("BurnAudio", go), a => a.clip = new AudioClip { name = "burn", length = 2f });
            barrels[i] = Part.Add<Barrel>(go, b =>
            {
                b.MaxHealth = 100;
                b.BarrelMesh = mesh;
                b.BurnParticles = Emitter("BurnParticles", go);
                b.BurnParticles2 = Emitter("BurnParticles2", go);
                b.BurnParticlesSmoke = Emitter("BurnParticlesSmoke", go);
                b.Explosion = explosion.transform;
                b.HitColor = new Color(1f, 0.4f, 0.3f);
                b.BurnAudio = burn;
                b.HitSound = new[] { new AudioClip { name = "barrel_hit", length = 0.3f } };
            });
        }
        var m = Part.Add<BarrelManager>(root, b => { b.Barrels = barrels; b.BarrelSpawners = Spawners<BarrelSpawner>(root, spawnPoints); });
        Part.Activate(root);
        return m;
    }

    /// <summary>The explosion a barrel leaves: a sound and area damage to what is in its radius, then gone.</summary>
    public static GameObject Explosion()
    {
        var go = Part.Prefab("ExplosionSimple");
        Part.Add<AudioSource>(go, a => a.clip = new AudioClip { name = "explosion", length = 1.5f });
        Part.Add<ExplosionSimple>(go, e => { e.ExplosionLayers = -1; e.RagdollLayers = 0; });
        return go;
    }

    /// <summary>A manager that places the bullseyes (tagged "Barrel", as the weapons look for) and respawns them.</summary>
    public static BullseyeManager Bullseyes(int count, params Vector3[] spawnPoints)
    {
        var root = Part.New("Bullseyes");
        var pieces = Part.Prefab("DestroyedBullseye");
        var bodies = new Rigidbody[2];
        for (int i = 0; i < bodies.Length; i++)
        {
            var piece = Part.New("Piece" + i, pieces);
            piece.transform.localPosition = new Vector3(i - 0.5f, 0, 0);
            Part.Add<BoxCollider>(piece, c => c.size = new Vector3(0.5f, 1f, 0.1f));
            bodies[i] = Part.Add<Rigidbody>(piece);
        }
        Part.Add<DestroyedBullseye>(pieces, d => d.Bodies = bodies);
        var targets = new Bullseye[count];
        for (int i = 0; i < count; i++)
        {
            var go = Part.New("Bullseye" + i, root, "Barrel");
            go.transform.position = spawnPoints[i % spawnPoints.Length];
            Part.Add<BoxCollider>(go, c => c.size = new Vector3(1f, 1f, 0.1f));
            Part.Add<AudioSource>(go);
            targets[i] = Part.Add<Bullseye>(go, b =>
            {
                b.MaxHealth = 30;
                b.DestroyedBullseye = pieces;
                b.HitSound = new[] { new AudioClip { name = "bullseye_hit", length = 0.3f } };
            });
        }
        var m = Part.Add<BullseyeManager>(root, b => { b.Targets = targets; b.Spawners = Spawners<BullseyeSpawner>(root, spawnPoints); });
        Part.Activate(root);
        return m;
    }

    /// <summary>A GUITexture laid out for 960 x 640 (scaled to the screen, shifted on wide screens); not yet active
    /// without a parent.</summary>
    public static GameObject GuiTexture(string name, Rect inset, bool calculateScale, bool moveOnWide, GameObject parent = null)
    {
        var go = Part.New(name, parent);
        Part.Add<GUITexture>(go, t => t.pixelInset = inset);
        Part.Add<CalculateGUITextureInset>(go, c => c.CalculateScale = calculateScale);
        if (moveOnWide) Part.Add<MoveGUITextureBy>(go);
        return go;
    }

    /// <summary>A GUIText laid out for 960 x 640 (offset scaled to the screen, shifted on wide screens); not yet active
    /// without a parent.</summary>
    public static GameObject GuiText(string name, Vector2 offset, bool moveOnWide, GameObject parent = null)
    {
        var go = Part.New(name, parent);
        Part.Add<GUIText>(go, t => t.pixelOffset = offset);
        Part.Add<CalculateGUITextOffset>(go);
        if (moveOnWide) Part.Add<MoveGUITextBy>(go);
        return go;
    }

    /// <summary>A legacy GUITexture button laid out for 960 x 640 that loads a level when a touch begins on it (a click
    /// on a desktop); awake at once without a parent.</summary>
    public static LoadLevelButton LoadLevelButton(int level, Rect inset, GameObject parent = null)
    {
        var go = GuiTexture("LoadLevelButton", inset, false, true, parent);
        var b = Part.Add<LoadLevelButton>(go, l => { l.LevelToLoad = level; l.DownColor = new Color(0.3f, 0.3f, 0.3f, 0.5f); });
        if (parent == null) Part.Activate(go);
        return b;
    }

    /// <summary>The HUD's score label (LevelStats.Score), which pickups and targets refresh.</summary>
    public static HUD_ScoreText ScoreText()
    {
        var go = Part.New("HUD_ScoreText");
        var s = Part.Add<HUD_ScoreText>(Part.Add<UILabel>(go).gameObject);
        Part.Activate(go);
        return s;
    }

    /// <summary>The "tap to start" screen that holds the level paused until the first touch.</summary>
    public static HUD_LoadingScreen LoadingScreen()
    {
        var go = Part.New("HUD_LoadingScreen");
        var l = Part.Add<HUD_LoadingScreen>(go);
        Part.Activate(go);
        return l;
    }

    static ParticleEmitter Emitter(string name, GameObject parent)
    {
        return Part.Add<ParticleEmitter>(Part.New(name, parent));
    }

    static T[] Spawners<T>(GameObject parent, Vector3[] points) where T : Component
    {
        var spawners = new T[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            var go = Part.New(typeof(T).Name + i, parent);
            go.transform.position = points[i];
            spawners[i] = Part.Add<T>(go);
        }
        return spawners;
    }
}
