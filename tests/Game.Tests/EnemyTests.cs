using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = EnemyController.EnemyState;

public class EnemyTests : TestBase
{
    GameObject player;
    PlayerHealth health;

    // The player, spawners in a row 20 units ahead (exits 3 units out; eight unless given), the registry, the kill feedback.
    void Scene(Vector3 playerAt = default(Vector3), params float[] spawnersX)
    {
        player = PlayerParts.Player(playerAt);
        health = player.GetComponent<PlayerHealth>();
        if (spawnersX.Length == 0) spawnersX = Enumerable.Range(0, 8).Select(i => i * 5f - 17.5f).ToArray();
        foreach (var x in spawnersX) EnemyParts.Spawner(new Vector3(x, 0f, 20f), new Vector3(x, 0f, 17f));
        EnemyParts.EnemyManager();
        EnemyParts.KillFeedback();
    }

    // An enemy as a wave makes it: woken, hidden by its first frame, out of a spawner RespawnDelay (5 s) later.
    static EnemyController Spawn(string kind, string weapon = null)
    {
        var c = EnemyParts.Enemy(kind, new Vector3(0f, 0f, 60f), weapon).GetComponent<EnemyController>();
        c.CanRespawn = true;
        c.Spawn();
        return c;
    }

    // Runs frames until the condition holds (true) or the time is up (false).
    static bool Until(System.Func<bool> condition, float seconds)
    {
        for (float t = 0f; t < seconds; t += 1 / 30f) { if (condition()) return true; EngineLoop.Frame(); }
        return condition();
    }

    int Hurt { get { return health.curHealth + (int)health.Armor.CurArmor; } }

    // Runs frames and keeps, per enemy, the states it went through while out (consecutive repeats dropped).
    static void Watch(float seconds, EnemyController[] enemies, List<State>[] seen)
    {
        for (float t = 0f; t < seconds; t += 1 / 30f)
        {
            EngineLoop.Frame();
            for (int i = 0; i < enemies.Length; i++)
                if (enemies[i].gameObject.activeSelf && (seen[i].Count == 0 || seen[i][seen[i].Count - 1] != enemies[i].State)) seen[i].Add(enemies[i].State);
        }
    }

    [Fact]
    public void J34_ControllersSpawnGoToDefaultStateAttackGetHitRespawn_SniperComesBack_SensorsSeeAndHear()
    {
        Scene(new Vector3(3f, 0f, 0f));
        EnemyParts.Objective(new Vector3(3f, 0f, 10f), false);
        var kinds = new[] { "Melee", "Officer", "Swat", "SwatShield" };
        var enemies = kinds.Select(k => Spawn(k)).ToArray();
        var sniper = EnemyParts.Snipers(new Vector3(15f, 5f, 15f)).Snipers[0];
        var seen = enemies.Select(e => new List<State>()).ToArray();
        int hurt = Hurt;

        EngineLoop.Run(4.9f);
        Assert.All(enemies, e => Assert.False(e.gameObject.activeSelf));
        Assert.True(sniper.gameObject.activeSelf);
        Watch(12f, enemies, seen);
        var defaults = new[] { State.Follow, State.Move, State.Wander, State.Follow };
        for (int i = 0; i < enemies.Length; i++)
        {
            Assert.Equal(State.Spawn, seen[i][0]);
            Assert.Equal(defaults[i], seen[i][1]);
            Assert.Contains(State.Attack, seen[i]);
        }
        Assert.Equal(4, Object.FindObjectsOfType<EnemySpawner>().Count(s => iTweenEvent.GetEvent(s.Doors[0], "close").played));
        Assert.True(Hurt < hurt);
        Assert.True(enemies[2].GetComponent<Enemy_Sensor_Vision>().TargetVisible);
        Assert.Equal(player.transform.position, enemies[3].GetComponent<Enemy_Sensor_Hearing>().TargetPos);

        // A hit with enough force turns critical once the hit pause is over: the Hit state.
        var swat = enemies[2];
        swat.HealthScript.AdjustCurrentHealth(-1);
        swat.HealthScript.ApplyHitForce(swat.transform.forward * -20f);
        seen[2].Clear();
        Watch(1.5f, enemies, seen);
        Assert.Contains(State.Hit, seen[2]);

        // Dead enemies come back through a spawner after RespawnDelay while the wave lets them; the sniper after 10 s.
        var melee = enemies[0];
        enemies[1].CanRespawn = false;
        foreach (var e in new[] { melee, enemies[1], sniper }) e.HealthScript.AdjustCurrentHealth(-1000);
        Assert.False(melee.gameObject.activeSelf);
        EngineLoop.Run(5.2f);
        Assert.True(melee.gameObject.activeSelf);
        Assert.Equal(State.Spawn, melee.State);
        Assert.False(enemies[1].gameObject.activeSelf);
        Assert.False(sniper.gameObject.activeSelf);
        EngineLoop.Run(5f);
        Assert.True(sniper.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J41_EnemiesWalkingIntoKillZonesDie_AlsoWhenAZoneKillEndsTheWave()
    {
        // Three spawners (x -10, 0, 10): a wave's three enemies cross z = 10 at x about -6, 0 and 6 on the way to the
        // player. The third zone kill ends the wave, which clears the enemy list the zone walks; the boss wave's
        // enemy after it dies in a zone too, and the next wave's first kill is the solid zone's, still in its place.
        player = PlayerParts.Player(Vector3.zero);
        foreach (var x in new[] { -10f, 0f, 10f }) EnemyParts.Spawner(new Vector3(x, 0f, 20f), new Vector3(x, 0f, 17f));
        var melee = EnemyParts.Prefab("Melee");
        var waves = new[] { EnemyParts.Ranks(0, 100, new[] { EnemyParts.Wave("Wave", 3, melee, melee, melee) }, EnemyParts.Wave("Boss", 1, melee)) };
        EnemyParts.EnemyManager(waves, EnemyParts.WaveBanner("WaveMessage"), EnemyParts.WaveBanner("BossWaveMessage"));
        EnemyParts.KillFeedback();
        int killed = LevelStats.EnemiesKilled;
        var zones = new[] { "KillEnemiesCollider", "KillEnemiesColliderFoReal", "EnemySpawnerDeathTrigger" };
        for (int i = 0; i < 3; i++) EnemyParts.KillZone(zones[i], new Vector3(i * 6f - 6f, 1f, 10f), new Vector3(4f, 2f, 1f));
        var solid = GameObject.Find("KillEnemiesColliderFoReal");
        EngineLoop.Run(3.5f);
        var wave = EnemySpawnManager.Instance.activeEvent;
        Assert.True(Until(() => wave.enemyControllers != null && wave.enemyControllers.Count(e => e.gameObject.activeSelf && e.State != State.Spawn) == 3, 10f));
        var ragdolls = wave.enemyControllers.Select(e => e.HealthScript.Ragdoll).ToArray();
        Assert.True(Until(() => wave.Completed, 10f));
        Assert.Equal(killed + 3, LevelStats.EnemiesKilled);
        var deathX = ragdolls.Select(r => Mathf.Round(r.transform.position.x / 6f)).OrderBy(x => x);
        Assert.Equal(new[] { -1f, 0f, 1f }, deathX);
        Assert.True(Until(() => LevelStats.EnemiesKilled == killed + 4, 15f));
        Assert.StartsWith("Boss", EnemySpawnManager.Instance.activeEvent.name);
        Assert.True(Until(() => LevelStats.EnemiesKilled == killed + 5, 15f));
        wave = EnemySpawnManager.Instance.activeEvent;
        Assert.Equal(0f, wave.enemyControllers.Single(e => !e.gameObject.activeSelf).HealthScript.Ragdoll.transform.position.x, 1f);
        Assert.Equal(new Vector3(0f, 1f, 10f), solid.transform.position);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J35_EnemyWeaponsDamageThePlayerInRangeNotOutOfIt()
    {
        Scene();
        var guns = new[] { "Pistol", "Machinegun", "SMG", "Shotgun", "Melee", "RPG" };
        var enemies = guns.Select(g => Spawn(g == "Melee" ? "Melee" : "Swat", g)).ToArray();
        EngineLoop.Run(5.5f);
        // Each gun's mesh in the hand is shown once the gun is selected (the melee hand has none).
        Assert.Equal(5, enemies.Sum(e => e.GetComponentsInChildren<Transform>().Count(t => t.name == "WeaponMesh")));
        health.Armor.RechargeDelay = 1000f;
        foreach (var e in enemies) { e.enabled = false; e.Agent.enabled = false; e.gameObject.SetActive(false); }
        for (int i = 0; i < guns.Length; i++)
        {
            // The test holds the trigger as the controller's attack state does, the enemy facing the player.
            var enemy = enemies[i];
            enemy.gameObject.SetActive(true);
            enemy.CurrentTarget = player.transform;
            var weapon = enemy.GetComponentsInChildren<MonoBehaviour>().OfType<IEnemyWeapon>().First(w => w.GetType().Name.EndsWith(guns[i] == "Melee" ? "OneHand" : guns[i]));
            foreach (var (distance, inRange) in new[] { (guns[i] == "Melee" ? 1.5f : 6f, true), (guns[i] == "Melee" ? 4f : 120f, false) })
            {
                enemy.transform.position = new Vector3(0f, 0f, distance);
                enemy.transform.rotation = Quaternion.LookRotation(-Vector3.forward);
                health.curHealth = health.maxHealth;
                health.AttackerWeapon = null;
                int hurt = Hurt;
                // Out of reach: past the 100-unit bullet ray, the hand's 2 units, the rocket's 2.5 s of flight.
                for (int f = 0; f < 60; f++) { weapon.FireWeapon(); EngineLoop.Frame(); }
                EngineLoop.Run(0.5f);
                Assert.True(inRange == (Hurt < hurt), guns[i] + " at " + distance + ": " + hurt + " -> " + Hurt);
                if (guns[i] != "RPG") Assert.Same(inRange ? weapon : null, health.AttackerWeapon);
                // A hit comes from the enemy's side: the hit direction points from it to the player.
                if (inRange && guns[i] != "RPG") Assert.True(Vector3.Dot(health.HitDirection, -Vector3.forward) > 0.9f, guns[i] + " hit direction " + health.HitDirection);
            }
            enemy.gameObject.SetActive(false);
        }

        // The snipers aim their laser at the player and fire every AimTime (3 s): the near one hits, the far one is out of reach.
        var snipers = EnemyParts.Snipers(new Vector3(0f, 3f, 30f), new Vector3(0f, 3f, 130f)).Snipers;
        health.curHealth = health.maxHealth;
        health.AttackerWeapon = null;
        var attackers = new HashSet<IEnemyWeapon>();
        for (int f = 0; f < 300; f++) { EngineLoop.Frame(); if (health.AttackerWeapon != null) attackers.Add(health.AttackerWeapon); }
        var near = snipers[0].GetComponentInChildren<Weapon_Enemy_Sniper>();
        Assert.Equal(new IEnemyWeapon[] { near }, attackers);
        Assert.True(Vector3.Distance(near.GetComponent<LineRenderer>().GetPosition(1), player.transform.position) < 2f);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J36_HitSoundsShieldCritical_DeathRagdollScoreHeadshotWaveKillsAmmo()
    {
        Scene();
        var prefabs = new[] { EnemyParts.Prefab("Swat"), EnemyParts.Prefab("SwatShield") };
        var wave = ((GameObject)Object.Instantiate(EnemyParts.Wave("Wave", 5, prefabs))).GetComponent<EnemyEventSpawn>();
        EnemySpawnManager.Instance.activeEvent = wave;
        EngineLoop.Run(6.5f);
        var swat = wave.enemyControllers[0].HealthScript;
        var shield = wave.enemyControllers[1].HealthScript;
        Assert.True(swat.gameObject.activeSelf && shield.gameObject.activeSelf);
        var hitSound = Audio_Hitmarker.Instance.audio;

        // A hit: health, the HUD's hit marker, the hitmarker sound (0.2 s) or the headshot sound (1 s).
        swat.AdjustCurrentHealth(-10);
        Assert.Equal(90, swat.CurHealth);
        Assert.True(HudParts.Get<GUITexture>("Hitmarker").enabled);
        Assert.True(hitSound.isPlaying);
        EngineLoop.Run(0.5f);
        Assert.False(hitSound.isPlaying);
        swat.Headshot = true;
        swat.AdjustCurrentHealth(-10);
        EngineLoop.Run(0.5f);
        Assert.True(hitSound.isPlaying);
        swat.Headshot = false;

        // The shield, while up, blocks a hit from the front (the direction of the last hit force), not from behind.
        shield.Shielded = true;
        shield.ApplyHitForce(-shield.transform.forward);
        shield.AdjustCurrentHealth(-10);
        Assert.Equal(100, shield.CurHealth);
        shield.ApplyHitForce(shield.transform.forward);
        shield.AdjustCurrentHealth(-10);
        Assert.Equal(90, shield.CurHealth);

        // Enough hit force makes a critical hit once the hit pause is over: stars spinning.
        swat.ApplyHitForce(Vector3.forward * 20f);
        swat.AdjustCurrentHealth(-1);
        Assert.True(Until(() => swat.CriticalHitStars.activeSelf, 1.5f));
        Assert.True(swat.IsCriticalHit);
        Assert.True(iTweenEvent.GetEvent(swat.CriticalHitStars, "rotate").played);

        // Death: ragdoll, kill count, points (EnemyLevelUp's 2 for the Swat), score text, the wave's kills, an ammo pack.
        int killed = LevelStats.EnemiesKilled, headshots = LevelStats.EnemiesKilledWithHeadshots, score = LevelStats.Score;
        AmmoPickupController.Instance.SpawnProbabilityPercent = 100f;
        swat.AdjustCurrentHealth(-1000);
        Assert.False(swat.gameObject.activeSelf);
        Assert.True(swat.Ragdoll.gameObject.activeSelf);
        Assert.Equal(killed + 1, LevelStats.EnemiesKilled);
        Assert.Equal(score + 2, LevelStats.Score);
        Assert.Equal(LevelStats.Score.ToString("000000"), HUD_ScoreText.Instance.gui.text);
        Assert.Equal(1, wave.CurrentKills);
        Assert.Contains(AmmoPickupController.Instance.AmmoPacks, p => p.Spawned && p.transform.position == swat.transform.position);

        // A headshot kill scores twice, counts the headshot and shows the headshot marker.
        shield.Shielded = false;
        shield.Headshot = true;
        shield.AdjustCurrentHealth(-1000);
        Assert.Equal(score + 2 + 2 * shield.PointsForKillingMe, LevelStats.Score);
        Assert.Equal(headshots + 1, LevelStats.EnemiesKilledWithHeadshots);
        Assert.True(HUD_HeadShot.Instance.sprite.enabled);
        Assert.Equal(2, wave.CurrentKills);

        // The respawned enemy comes back fresh: a hit keeps it hit for the hit pause (1 s).
        Assert.True(Until(() => swat.gameObject.activeSelf, 6f));
        swat.AdjustCurrentHealth(-1);
        EngineLoop.Run(0.5f);
        Assert.True(swat.IsHit);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J34_BackingAwayDiagonally_TheOppositeForwardDiagonalPlaysBackwards()
    {
        Scene();
        var enemy = Spawn("Swat");
        EngineLoop.Run(5.5f);
        enemy.enabled = false;
        enemy.Agent.updateRotation = false;
        enemy.transform.rotation = Quaternion.identity;
        var anim = enemy.GetComponent<Enemy_Animator>().MeshTransform.animation;
        foreach (var (side, clip) in new[] { (-1f, "strafeRightForward"), (1f, "strafeLeftForward") })
        {
            enemy.Agent.SetDestination(enemy.transform.position + new Vector3(side * 5f, 0f, -5f));
            EngineLoop.Run(0.2f);
            Assert.True(anim[clip].speed < 0f, clip + " at speed " + anim[clip].speed);
        }
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J40_ObjectiveWornDownByEnemiesRepairedByPlayer_IconFollows_FailCutscenesEndInGameOver()
    {
        foreach (var level3 in new[] { false, true })
        {
            if (level3) { EngineLoop.Reset(); Screen.SetResolution(1920, 1280, true); } // UI units: half the pixels
            Scene(new Vector3(0f, 0f, -20f), 0f);
            EndParts.Anchors();
            var menu = EndParts.GameOverMenu();
            var objective = EnemyParts.Objective(new Vector3(0f, 0f, 13f), true);
            var cutscene = EnemyParts.FailCutscene(objective, level3);
            var scene = ((CutsceneCamera[])cutscene.GetType().GetField("Cutscenes").GetValue(cutscene))[0];
            var mainCamera = Camera.main;
            var icon = Object.FindObjectOfType<HUD_ObjectiveIcon>().gui;
            var officer = Spawn("Officer");
            objective.DamagePerEnemy = 10f;
            var wall = Part.New("Wall");
            wall.transform.position = new Vector3(0f, 1f, -5f);
            Part.Add<BoxCollider>(wall, b => b.size = new Vector3(60f, 4f, 1f));
            Part.Activate(wall);
            if (!level3)
            {
                // The officer comes out of the spawner 4 units from the objective and walks to it (DefaultState Move).
                EngineLoop.Run(5.5f);
                Assert.True(objective.CurHealth < 100f);
                Assert.Equal(Color.green, objective.HealthBar.color);
                Assert.Equal(new Color(0f, 1f, 0f, 0.25f), icon.color);
                Assert.True(icon.transform.localPosition.y > 0f && Mathf.Abs(icon.transform.localPosition.x) < 1f);
                Assert.True(Until(() => objective.CurHealth < 60f, 5f));
                EngineLoop.Frame();
                Assert.Equal(Color.yellow, objective.HealthBar.color);
                Assert.Equal(new Color(Color.yellow.r, Color.yellow.g, Color.yellow.b, 0.25f), icon.color);
                Assert.True(Until(() => objective.CurHealth < 30f, 5f));
                Assert.Equal(Color.red, objective.HealthBar.color);

                // The player within its radius repairs it while the officer is away; the officer, back, wears it out.
                officer.HealthScript.Kill();
                player.transform.position = new Vector3(0f, 0f, 9f);
                float worn = objective.CurHealth;
                EngineLoop.Run(1f);
                Assert.True(objective.CurHealth > worn);
                player.transform.position = new Vector3(0f, 0f, -20f);
                Assert.True(Until(() => objective.CurHealth <= 0f, 15f));
            }
            else
            {
                // Out of view to the right: the icon sits at the right edge, 960 px or 480 UI units from the centre.
                objective.transform.position = new Vector3(40f, 0f, -20f);
                EngineLoop.Frame();
                Assert.Equal(480f, icon.transform.localPosition.x);
                objective.transform.position = new Vector3(0f, 0f, 13f);
                objective.AdjustCurrentHealth(-1000f);
            }

            // At 0: game over, the cutscene camera instead of the main one, the destroyed model falls, then the menu.
            EngineLoop.Frame();
            EngineLoop.Frame();
            Assert.Equal(GameState.GameOver, PlayerManager.State);
            Assert.False(mainCamera.enabled);
            Assert.True(scene.Cam.enabled);
            Assert.False(scene.DestroyedObjective.rigidbody.isKinematic);
            Assert.Equal(level3, objective.StatueRing.enabled);
            Assert.False(menu.MenuObjects[0].activeSelf);
            EngineLoop.Run(5.1f);
            Assert.True(menu.MenuObjects[0].activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }
    }

    [Fact]
    public void J33_PlayLevelWavesByRankThenBoss_BannersDoorsCompleteKillsRankRise_EnemyLevelUp()
    {
        PlayerPrefs.SetInt("player_rank", 2);
        Application.LoadLevel(Levels.Play);
        EngineLoop.Frame();
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began });
        EngineLoop.Frame();
        Input.SetTouches();
        var spawn = EnemySpawnManager.Instance;
        var spawned = new HashSet<EnemyController>();
        EngineLoop.Run(3.1f);

        // Rank 2: the two waves of ranks 0-2 in turn, then a boss wave; each ends at its CompleteKills.
        foreach (var name in new[] { "Wave_Melee_0", "Wave_Swat_1", "Boss_Shield_2" })
        {
            var wave = spawn.activeEvent;
            bool boss = name.StartsWith("Boss");
            Assert.Equal(name, wave.name);
            Assert.Equal(boss, spawn.bossEvent);
            Assert.Equal(!boss, spawn.waveMesssage.isEnabled);
            Assert.Equal(boss, spawn.bossWaveMessage.isEnabled);
            int kills = 0;
            while (spawn.activeEvent == wave && Time.time < 300f)
            {
                if (wave.enemyControllers != null)
                    foreach (var e in wave.enemyControllers)
                    {
                        // From rank 2 the Swat's EnemyLevelUp gives it 150 health, speed 4.5 and the shotgun.
                        var levelUp = e.GetComponent<EnemyLevelUp>();
                        if (levelUp != null && e.gameObject.activeSelf)
                            Assert.True(levelUp.CurrentLevel == 2 && e.HealthScript.MaxHealth == 150 && e.Agent.speed == 4.5f && e.ActiveWeapon is Weapon_Enemy_Shotgun);
                        // Shot down once out of its spawner.
                        if (e.State == State.Spawn) spawned.Add(e);
                        else if (e.gameObject.activeSelf && spawned.Contains(e)) e.HealthScript.AdjustCurrentHealth(-1000);
                    }
                kills = wave.CurrentKills;
                EngineLoop.Run(0.5f);
            }
            Assert.Equal(wave.CompleteKills, kills);
        }

        // The queue used up, the rank rises to 3 and the waves of ranks 3-100 begin.
        Assert.Equal(3, spawn.playerManager.rank);
        Assert.Equal("Wave_Mixed_0", spawn.activeEvent.name);
        Assert.True(spawn.waveMesssage.isEnabled);
        Assert.All(spawn.SpawnPoints, s => Assert.True(iTweenEvent.GetEvent(s.Doors[1], "open").played && iTweenEvent.GetEvent(s.Doors[1], "close").played));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void NoFreeSpawner_SoldiersAskAgainLater_InsteadOfFailingOrWaitingForever()
    {
        Scene(Vector3.zero, 0f);
        var spawner = Object.FindObjectOfType<EnemySpawner>();
        var enemies = new[] { "Melee", "Officer", "Swat", "SwatShield" }.Select(k => Spawn(k)).ToArray();
        EngineLoop.Frame();
        spawner.Occupied = true;
        EngineLoop.Run(5.2f);
        Assert.All(enemies, e => Assert.False(e.gameObject.activeSelf));
        spawner.Occupied = false;
        EngineLoop.Run(16f);
        Assert.All(enemies, e => Assert.True(e.gameObject.activeSelf));
        Assert.Empty(EngineLoop.Errors);
    }

    // The four attack the player; a strong hit turns critical once the hit pause is over. The player is gone (far away)
    // in that very frame: they go straight to Hit, no later transition of that frame (Move, Follow) replaces it.
    [Fact]
    public void CriticalHitWhileAttacking_GoesStraightToHit()
    {
        Scene(Vector3.zero);
        health.maxHealth = health.curHealth = 100000;
        var enemies = new[] { "Melee", "Officer", "Swat", "SwatShield" }.Select(k => Spawn(k)).ToArray();
        Assert.True(Until(() => enemies.All(e => e.gameObject.activeSelf && e.State == State.Attack), 20f));
        foreach (var e in enemies) { e.HealthScript.ApplyHitForce(e.transform.forward * -20f); e.HealthScript.AdjustCurrentHealth(-1); }
        var pause = typeof(EnemyHealth).GetField("hitPauseTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.True(Until(() => (float)pause.GetValue(enemies[0].HealthScript) <= 0f, 2f));
        Assert.All(enemies, e => Assert.Equal(State.Attack, e.State));
        player.transform.position = new Vector3(0f, 0f, -300f);
        var seen = enemies.Select(e => new List<State>()).ToArray();
        Watch(0.5f, enemies, seen);
        Assert.All(seen, s => Assert.Equal(new[] { State.Attack, State.Hit }, s.Take(2)));
        Assert.Empty(EngineLoop.Errors);
    }

    // An Officer attacking the player who aims at it evades to a point 4 units to its side, not near the world origin
    // (where the player stands here).
    [Fact]
    public void OfficerTargetedByThePlayer_EvadesBesideItself()
    {
        Scene(Vector3.zero, 0f);
        var officer = Spawn("Officer");
        var targeting = player.GetComponent<PlayerManager>().TargetingScript;
        Assert.True(Until(() => officer.State == State.Attack && targeting.TargetTransform == officer.transform, 15f));
        float nearest = float.MaxValue;
        for (int f = 0; f < 90; f++) { EngineLoop.Frame(); nearest = Mathf.Min(nearest, Vector3.Distance(officer.transform.position, player.transform.position)); }
        Assert.True(nearest > 6f, nearest.ToString());
        Assert.Empty(EngineLoop.Errors);
    }

    // The player on a crate, another enemy (standing, its controller off) across the line to it: the attacking Officer's
    // shooting-cone linecast on the enemies' layer finds it, and the Officer steps to a point 4 units to its side.
    [Fact]
    public void OfficerWithAnEnemyInItsLineOfFire_StepsAside()
    {
        var crate = Part.New("Crate");
        crate.transform.position = new Vector3(0f, 0.5f, 0f);
        Part.Add<BoxCollider>(crate, b => b.size = new Vector3(2f, 1f, 2f));
        Part.Activate(crate);
        Scene(new Vector3(0f, 1f, 0f), 0f);
        var blocker = EnemyParts.Enemy("Melee", new Vector3(0f, 0f, 4f)).GetComponent<EnemyController>();
        var officer = Spawn("Officer");
        EngineLoop.Frame();
        blocker.enabled = blocker.Agent.enabled = false;
        blocker.gameObject.SetActive(true);
        Assert.True(Until(() => officer.State == State.Attack, 15f));
        float nearest = float.MaxValue, aside = 0f;
        for (int f = 0; f < 60; f++)
        {
            EngineLoop.Frame();
            nearest = Mathf.Min(nearest, Vector3.Distance(officer.transform.position, player.transform.position));
            aside = Mathf.Max(aside, Mathf.Abs(officer.transform.position.x));
        }
        Assert.True(aside > 2f && nearest > 6f, aside + " " + nearest);
        Assert.Empty(EngineLoop.Errors);
    }

    // Wanderers that see the player 37 units off follow before they attack. A sniper placed facing away from the world
    // origin, the player below it too steeply to see, first looks ahead of itself and down: it sees the player.
    [Fact]
    public void FirstSight_WanderersFollowAFarPlayer_SniperLooksAheadOfItself()
    {
        Scene(new Vector3(0f, 0f, -20f));
        var enemies = new[] { "Melee", "Officer", "Swat", "SwatShield" }.Select(k => Spawn(k)).ToArray();
        foreach (var e in enemies) e.GetType().GetField("DefaultState").SetValue(e, State.Wander);
        var sniper = EnemyParts.Snipers(new Vector3(0f, 10f, -14f)).Snipers[0];
        sniper.transform.rotation = Quaternion.LookRotation(Vector3.back);
        var seen = enemies.Select(e => new List<State>()).ToArray();
        Watch(8f, enemies, seen);
        Assert.All(seen, s => Assert.Equal(new[] { State.Spawn, State.Wander, State.Follow }, s.Take(3)));
        Assert.True(sniper.GetComponent<Enemy_Sensor_Vision>().TargetVisible);
        Assert.Empty(EngineLoop.Errors);
    }
}
