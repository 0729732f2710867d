/*
 * Exercises the player's weapons end to end: target choice, holding fire with each gun, mouse fire
 * on desktop, shotgun pellets, rocket blast radius, the automatic handbag swing, ammo packs, and a
 * boss and menu scenario loaded from whole levels. Level saves the slot loadout and builds the
 * player, enemy registry and kill feedback. Target turns a spawned enemy into a stationary dummy.
 * Hold and NextWeapon press HUD buttons and step the loop. The static player field is shared by
 * the helpers and tests, so tests that use it call Level first. Results are read from weapon
 * fields, enemy health, HUD labels and LevelStats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : TestBase
{
    /// <summary>
    /// Static, so it outlives a test; each Level call replaces it. Tests in the assembly run one at
    /// a time, so they never share it at once.
    /// </summary>
    static GameObject player;

    // The player with the saved guns in slots 0.., the enemy registry and what a kill reports to.
    static void Level(params string[] slots)
    {
        // Writes slot keys 0, 1 and so on in order, before the player is built, since the loadout
        // is read when the player spawns.
        for (int i = 0; i < slots.Length; i++) PlayerPrefs.SetString("weapon_slot_" + i + "_weapon", slots[i]);
        player = PlayerParts.Player(Vector3.zero);
        EnemyParts.EnemyManager();
        EnemyParts.KillFeedback();
    }

    // An enemy standing as a target: out of its spawn hiding, its AI held still.
    static EnemyHealth Target(Vector3 position, string kind = "Swat", int health = 100)
    {
        var go = EnemyParts.Enemy(kind, position);
        // One frame runs first, so the position and activation set next override whatever the
        // enemy did on start-up.
        EngineLoop.Frame();
        go.transform.position = position;
        go.SetActive(true);
        // The controller, the agent and every wander and move-to steering component are disabled
        // so the target doesn't move.
        go.GetComponent<EnemyController>().enabled = false;
        go.GetComponent<NavMeshAgent>().enabled = false;
        foreach (var steer in go.GetComponents<EnemySteering_Wander>()) steer.enabled = false;
        foreach (var steer in go.GetComponents<EnemySteering_MoveToPos>()) steer.enabled = false;
        var h = go.GetComponent<EnemyHealth>();
        // Both values are set so the target starts at full health at the chosen amount.
        h.MaxHealth = h.CurHealth = health;
        return h;
    }

    static void Hold(float seconds)
    {
        var fire = HudParts.Get<Transform>("FireButton").gameObject;
        // Press, run for the given time, release, then one more frame so the release is handled
        // before any assertion.
        fire.SendMessage("OnPress", true);
        EngineLoop.Run(seconds);
        fire.SendMessage("OnPress", false);
        EngineLoop.Frame();
    }

    /// <summary>
    /// Reads CurrentAmmo by reflection on the concrete type behind the interface, so one helper
    /// serves every gun. It expects an int property of that name.
    /// </summary>
    static int Ammo(IWeapon w) { return (int)w.GetType().GetProperty("CurrentAmmo").GetValue(w); }

    static void NextWeapon()
    {
        Part.Tap(HudParts.Get<Transform>("WeaponButton").gameObject);
        // 0.6 s covers the switch delay seen in the slot-switch test.
        EngineLoop.Run(0.6f);
    }

    [Fact]
    public void J24_TargetingPicksNearestVisibleEnemyInCone()
    {
        Level("Weapon_Pistol");
        EngineLoop.Run(1f);
        // Three targets: one ahead at z 12, a nearer one at (2, 0, 6) that the wall hides, and one
        // behind the player.
        var far = Target(new Vector3(0f, 0f, 12f));
        var hidden = Target(new Vector3(2f, 0f, 6f));
        Target(new Vector3(0f, 0f, -4f));
        var wall = Part.New("Wall");
        Part.Add<BoxCollider>(wall, b => { b.size = new Vector3(1.5f, 3f, 0.5f); });
        // The wall spans x 0.75 to 2.25 at z 3. The line from the origin to (2, 0, 6) crosses z 3
        // at x 1, so it is blocked, while the line to (0, 0, 12) passes at x 0.
        wall.transform.position = new Vector3(1.5f, 1f, 3f);
        Part.Activate(wall);
        EngineLoop.Run(0.5f);
        var targeting = player.GetComponent<Targeting>();
        // The nearest target that is visible and in front wins, which is the far one, and the
        // crosshair stays off while not aiming.
        Assert.Same(far.gameObject, targeting.TargetEnemy.GameObj);
        Assert.Same(far.transform, targeting.targetTransform);
        Assert.False(HudParts.Get<UISprite>("Crosshair").enabled);

        wall.SetActive(false);
        EngineLoop.Run(0.5f);
        // Once the wall is gone, the target about 6.3 units away is nearer than the one at 12, and
        // the weapon turns to within 5 degrees of it.
        Assert.Same(hidden.gameObject, targeting.TargetEnemy.GameObj);
        var toTarget = hidden.transform.position - player.transform.position;
        Assert.True(Vector3.Angle(targeting.WeaponTransform.forward, toTarget) < 5f);

        Part.Tap(HudParts.Get<Transform>("AimButton").gameObject); // aiming: the enemy under the camera's centre
        EngineLoop.Frame();
        // In aim mode the pick switches to the target straight ahead, and the crosshair shows.
        Assert.Same(far.gameObject, targeting.TargetEnemy.GameObj);
        Assert.True(HudParts.Get<UISprite>("Crosshair").enabled);

        Part.Tap(HudParts.Get<Transform>("AimButton").gameObject);
        EngineLoop.Frame();
        Assert.NotNull(targeting.targetTransform);
        far.transform.position = new Vector3(0f, 0f, 45f); // both walk out of the 30-unit reach, the one behind stays
        hidden.transform.position = new Vector3(2f, 0f, 45f);
        EngineLoop.Frame();
        // No target is left: the two ahead are past reach, and the one behind is still not picked.
        Assert.Null(targeting.targetTransform);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J25_HoldingFireWithPistolAKMinigunHitsEnemy_CountsRounds_AmmoTextFollows_StopsWhenEmpty()
    {
        Level("Weapon_Pistol", "Weapon_AK", "Weapon_Minigun");
        EngineLoop.Run(1f);
        var enemy = Target(new Vector3(0f, 0f, 8f));
        // The kill zone sits between the player and the target.
        EnemyParts.KillZone("KillEnemiesCollider", new Vector3(0f, 1f, 4f), new Vector3(4f, 2f, 4f)); // shots go through
        var manager = player.GetComponent<PlayerManager>();
        int rounds = 0;
        foreach (var name in new[] { "Weapon_Pistol", "Weapon_AK", "Weapon_Minigun" })
        {
            var gun = manager.ActiveWeapon;
            // The clone suffix added on instantiation is stripped before comparing names.
            Assert.Equal(name, ((MonoBehaviour)gun).name.Replace("(Clone)", ""));
            // The target is restored to full health for each gun, so the damage check is per gun.
            enemy.CurHealth = enemy.MaxHealth;
            int ammo = Ammo(gun);
            Hold(0.5f);
            // Rounds fired are counted from the ammo drop; LevelStats.RoundsShot must match the
            // running total, and the HUD label must match the gun's ammo.
            int shot = ammo - Ammo(gun);
            Assert.True(shot >= 2, name + " fired " + shot);
            rounds += shot;
            Assert.Equal(rounds, LevelStats.RoundsShot);
            Assert.Equal(Ammo(gun).ToString(), HudParts.Get<UILabel>("AmmoDisplay").text);
            Assert.True(enemy.CurHealth < enemy.MaxHealth, name + " did no damage");
            // No switch after the minigun, the last slot.
            if (name != "Weapon_Minigun") NextWeapon();
        }
        var minigun = Assert.IsType<Weapon_Minigun>(manager.ActiveWeapon);
        // With 3 rounds left, a 1 s hold fires exactly those 3, then stops at 0 and shows "0".
        minigun.CurrentAmmo = 3;
        Hold(1f);
        Assert.Equal(0, minigun.CurrentAmmo);
        Assert.Equal(rounds + 3, LevelStats.RoundsShot);
        Assert.Equal("0", HudParts.Get<UILabel>("AmmoDisplay").text);

        minigun.CurrentAmmo = minigun.MaxAmmo; // its 1 s loop sound runs on through the shots, not restarted by each
        minigun.audio.clip = new AudioClip { name = "minigunLoop" };
        // The sound is still playing at the end of a 1.5 s hold and has stopped 0.75 s after
        // release.
        Hold(1.5f);
        Assert.True(minigun.audio.isPlaying);
        EngineLoop.Run(0.75f);
        Assert.False(minigun.audio.isPlaying);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void MouseOnDesktopFiresAtTheGunsRate()
    {
        SystemInfo.deviceType = DeviceType.Desktop;
        Level("Weapon_AK");
        EngineLoop.Run(1f);
        // Mouse button 0 fires on desktop. At the stated rate, a 1 s hold gives about 10 rounds,
        // and 9 to 11 allows for frame rounding.
        Input.SetMouseButton(0, true);
        EngineLoop.Run(1f);
        Input.SetMouseButton(0, false);
        EngineLoop.Frame();
        Assert.InRange(LevelStats.RoundsShot, 9, 11); // 600 rounds a minute
        // Firing with the mouse locks the cursor.
        Assert.True(Screen.lockCursor);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J26_ShotgunFiresItsPelletsPerShot()
    {
        PlayerPrefs.SetInt("Weapon_Shotgun_upgrade_level", 1); // buckshot: 8 + 4 pellets
        Level("Weapon_Shotgun");
        EngineLoop.Run(1f);
        var enemy = Target(new Vector3(0f, 0f, 8f));
        var shotgun = Assert.IsType<Weapon_Shotgun>(player.GetComponent<PlayerManager>().ActiveWeapon);
        Assert.Equal(12, shotgun.BucksPerShot);
        // A 0.1 s hold gives one shot. The extra 0.2 s lets the tracer particles appear before
        // they are counted.
        Hold(0.1f);
        EngineLoop.Run(0.2f);
        // One tracer per pellet, 12 in all, while only one round is counted and one ammo spent.
        Assert.Equal(12, shotgun.TracerParticles.particleCount);
        Assert.Equal(1, LevelStats.RoundsShot);
        Assert.Equal(shotgun.MaxAmmo - 1, shotgun.CurrentAmmo);
        // At 8 units, several pellets must land for at least 12 damage in total.
        Assert.True(enemy.CurHealth <= enemy.MaxHealth - 12, "several pellets hit: " + enemy.CurHealth);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J27_RocketFliesExplodesAndDamagesWhatIsInRadius()
    {
        Level("Weapon_RPG");
        EngineLoop.Run(1f);
        // The targets get 500 health so the blast hurts them without killing them.
        var hit = Target(new Vector3(0f, 0f, 12f), "Swat", 500);
        var crate = Part.Activate(Part.New("Crate")); // in the blast, gone before its turn comes
        Part.Add<BoxCollider>(crate);
        crate.transform.position = new Vector3(-2f, 0.5f, 12f);
        var near = Target(new Vector3(2.5f, 0f, 12f), "Swat", 500);
        var far = Target(new Vector3(12f, 0f, 12f), "Swat", 500);
        var rpg = Assert.IsType<Weapon_RPG>(player.GetComponent<PlayerManager>().ActiveWeapon);
        var fire = HudParts.Get<Transform>("FireButton").gameObject;
        // A single-frame press fires one rocket.
        fire.SendMessage("OnPress", true);
        EngineLoop.Frame();
        fire.SendMessage("OnPress", false);
        // Single asserts that exactly one rocket from the weapon's set is active.
        var rocket = rpg.Rocket.Single(r => r.gameObject.activeSelf);
        EngineLoop.Run(0.1f);
        // After 0.1 s the rocket is between z 2 and z 6, short of the target at z 12, which is
        // still unhurt.
        Assert.InRange(rocket.transform.position.z, 2f, 6f);
        Assert.Equal(hit.MaxHealth, hit.CurHealth);
        // Frames step until the explosion exists, at most 30. The crate is then destroyed, so the
        // blast meets an object that is gone before it reaches it.
        for (int i = 0; i < 30 && !Object.FindObjectOfType<ExplosionSimple>(); i++) EngineLoop.Frame();
        Object.Destroy(crate);
        EngineLoop.Run(0.4f);
        Assert.False(rocket.gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<ExplosionSimple>());
        Assert.True(hit.CurHealth < hit.MaxHealth);
        // The target 2.5 units from the impact is hurt; the one 12 units to the side is not.
        Assert.True(near.CurHealth < near.MaxHealth);
        Assert.Equal(far.MaxHealth, far.CurHealth);
        EngineLoop.Run(1f);
        // The explosion removes itself within a second. One rocket was counted, and "9" rounds
        // remain.
        Assert.Null(Object.FindObjectOfType<ExplosionSimple>());
        Assert.Equal(1, LevelStats.RoundsShot);
        Assert.Equal("9", HudParts.Get<UILabel>("AmmoDisplay").text);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J28_HandbagSwingsByItselfAtEnemyInReach_KnocksItBack_ThenBackToGun()
    {
        // An Officer out of its spawner, and the player walked up to it before its gun has fired.
        EnemyParts.Spawner(new Vector3(0f, 0f, 20f), new Vector3(0f, 0f, 17f));
        Level("Weapon_Pistol");
        // The Officer is created far off at z 60, then brought in through Spawn with respawning
        // allowed, so it appears from the spawner set up above.
        var officer = EnemyParts.Enemy("Officer", new Vector3(0f, 0f, 60f)).GetComponent<EnemyController>();
        officer.CanRespawn = true;
        officer.Spawn();
        // Six seconds lets the Officer leave its spawner.
        EngineLoop.Run(6f);
        var manager = player.GetComponent<PlayerManager>();
        var pistol = manager.ActiveWeapon;
        // The player is placed 1.2 units in front of the Officer, inside handbag reach.
        player.transform.position = officer.transform.position - new Vector3(0f, 0f, 1.2f);
        var fire = HudParts.Get<Transform>("FireButton").gameObject;
        fire.SendMessage("OnPress", true);
        EngineLoop.Frame();
        EngineLoop.Frame();
        // Within two frames of holding fire with an enemy in reach, the handbag replaces the
        // pistol as the active weapon.
        Assert.IsType<Weapon_Melee>(manager.ActiveWeapon);

        // The swing damages it and knocks it into the air; when the hit is over its agent has it on the ground again,
        // coming back to the player.
        int before = officer.HealthScript.CurHealth;
        float highest = 0f;
        // Over 60 frames the Officer's highest point is tracked; more than 2 units means it was
        // knocked into the air.
        for (int i = 0; i < 60; i++) { EngineLoop.Frame(); highest = Mathf.Max(highest, officer.transform.position.y); }
        Assert.True(officer.HealthScript.CurHealth < before);
        Assert.True(highest > 2f);
        fire.SendMessage("OnPress", false);
        EngineLoop.Run(1f);
        // One second after release the pistol is back, and the Officer is on the ground again.
        Assert.Same(pistol, manager.ActiveWeapon);
        Assert.Equal(0f, officer.transform.position.y, 3);
        float away = Vector3.Distance(officer.transform.position, player.transform.position);
        EngineLoop.Run(1f);
        // The Officer must close more than 1 unit on the player in the next second.
        Assert.True(Vector3.Distance(officer.transform.position, player.transform.position) < away - 1f);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J28_HandbagHitsOnlyInItsCone_PushesAway_CountsOnlyKills_AimCancelsTheSwing()
    {
        Level("Weapon_Pistol");
        EngineLoop.Run(1f);
        // The player is moved to x 20 with one target 1.2 units in front of it and one 1.2 units
        // behind.
        player.transform.position = new Vector3(20f, 0f, 0f);
        // The front target gets 8 health so two swings kill it.
        var front = Target(new Vector3(20f, 0f, 1.2f), "Swat", 8);
        var behind = Target(new Vector3(20f, 0f, -1.2f));
        var manager = player.GetComponent<PlayerManager>();
        var pistol = Assert.IsType<Weapon_Pistol>(manager.ActiveWeapon);
        pistol.CurrentAmmo = 0; // only the handbag hurts
        var fire = HudParts.Get<Transform>("FireButton").gameObject;
        var aim = HudParts.Get<Transform>("AimButton").gameObject;
        fire.SendMessage("OnPress", true);
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.IsType<Weapon_Melee>(manager.ActiveWeapon);
        Part.Tap(aim); // aiming before the swing lands cancels it
        EngineLoop.Frame();
        // Once the swing is cancelled and fire released, the pistol is active again and the front
        // target has not been hurt.
        fire.SendMessage("OnPress", false);
        Assert.Same(pistol, manager.ActiveWeapon);
        // The second tap turns aiming off before the real swing.
        Part.Tap(aim);
        EngineLoop.Run(1f);
        Assert.Equal(8, front.CurHealth);

        fire.SendMessage("OnPress", true);
        EngineLoop.Run(0.7f);
        // One swing takes 5 (8 to 3) from the target in front, leaves the one behind at 100, and
        // isn't counted as a handbag kill.
        Assert.Equal(3, front.CurHealth);
        Assert.Equal(100, behind.CurHealth);
        Assert.Equal(0, LevelStats.EnemiesKilledWithHandbag);
        // The hit force points along +z, away from the player.
        Assert.True(Vector3.Angle(Vector3.forward, front.HitForce) < 10f, "pushed away from the player: " + front.HitForce);
        EngineLoop.Run(0.7f);
        Assert.False(front.gameObject.activeSelf);
        fire.SendMessage("OnPress", false);
        // The second swing kills the target, it is deactivated, and the handbag kill counter
        // becomes 1.
        Assert.Equal(1, LevelStats.EnemiesKilledWithHandbag);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J29_DroppedAmmoPackRefillsGunsWhenWalkedInto()
    {
        Level("Weapon_Pistol", "Weapon_AK");
        EngineLoop.Run(1f);
        var pistol = player.GetComponentInChildren<Weapon_Pistol>();
        // The AK is looked up including inactive objects, because its slot is inactive while the
        // pistol is active.
        var ak = player.transform.Find("RightHand/WeaponSlot1").GetComponentsInChildren<Weapon_AK>(true)[0];
        pistol.CurrentAmmo = 0;
        ak.CurrentAmmo = 10;
        // A 100 percent spawn chance makes SpawnRandomPack always place a pack; Single then
        // asserts there is exactly one.
        AmmoPickupController.Instance.SpawnProbabilityPercent = 100f;
        AmmoPickupController.Instance.SpawnRandomPack(new Vector3(0f, 0f, 3f));
        var pack = AmmoPickupController.Instance.AmmoPacks.Single(p => p.Spawned);
        // A 50-pixel joystick push walks the player forward for 1 s into the pack at z 3.
        Input.SetTouches(NewTouch(100, 100, TouchPhase.Began));
        EngineLoop.Frame();
        Input.SetTouches(NewTouch(100, 150, TouchPhase.Moved));
        EngineLoop.Run(1f);
        Assert.False(pack.gameObject.activeSelf);
        // Each gun gains a twentieth of the maximum in its expression: the pistol goes from 0 to
        // 3, and the AK from 10 to 16.
        Assert.Equal(60 / 20, pistol.CurrentAmmo);
        Assert.Equal(10 + 120 / 20, ak.CurrentAmmo);
        // The empty pistol sets the ammo-depleted flag. The label shows the pistol's 3, and the
        // pickup ring's scale tween has played.
        Assert.True(LevelStats.AmmoDepleted);
        Assert.Equal("3", HudParts.Get<UILabel>("AmmoDisplay").text);
        Assert.True(iTweenEvent.GetEvent(player.transform.Find("PickupRing").gameObject, "scale").played);

        ak.CurrentAmmo = 110; // a 30 percent pack: 30 percent of each gun, the refill progress at most full
        pack.AmmoCountPercent = 30f;
        pack.PickupPack();
        // A 30 percent pack gives the pistol 3 + 18 = 21. The AK's 110 + 36 = 146 is capped at
        // 120, and the refill progress stops at 1.
        Assert.Equal(3 + 60 * 30 / 100, pistol.CurrentAmmo);
        Assert.Equal(120, ak.CurrentAmmo);
        Assert.Equal(1f, LevelStats.AmmoRefillProgress);
        var ring = player.transform.Find("PickupRing").gameObject;
        AmmoPickupController.Instance.SpawnRandomPack(player.transform.position + new Vector3(0f, 0f, 2f)); // two packs in a row:
        AmmoPickupController.Instance.SpawnRandomPack(player.transform.position + new Vector3(0f, 0f, 4f)); // the ring's time restarts
        // Frames step until neither pack is still spawned, at most 60.
        for (int i = 0; i < 60 && AmmoPickupController.Instance.AmmoPacks.Any(p => p.Spawned); i++) EngineLoop.Frame();
        EngineLoop.Run(0.3f);
        // The ring is still shown 0.3 s after the last pickup and gone by 0.6 s, so its time
        // counts from the second pack.
        Assert.True(ring.activeSelf);
        EngineLoop.Run(0.3f);
        Assert.False(ring.activeSelf);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J45_BossDropsAmmoPerHealthStep_IngameButtonClicks_DancerShakes()
    {
        // A boss of the play level's first boss wave, out of its spawner and held still.
        Application.LoadLevel(Levels.Play);
        // One frame lets the play level build before its spawn manager is read.
        EngineLoop.Frame();
        // The boss is the first enemy prefab of the first boss event of the first spawn event,
        // instantiated directly and held still.
        var wave = EnemySpawnManager.Instance.spawnEvents[0].bossEventPrefabs[0].GetComponent<EnemyEventSpawn>();
        var boss = ((GameObject)Object.Instantiate(wave.EnemyPrefabs[0])).GetComponent<EnemyHealth>();
        EngineLoop.Frame();
        boss.gameObject.SetActive(true);
        boss.GetComponent<EnemyController>().enabled = false;
        // A 100 percent chance makes every health step drop a pack.
        AmmoPickupController.Instance.SpawnProbabilityPercent = 100f;
        EngineLoop.Frame();
        // 15 damage drops one pack. After another 5, the spawned count is still 1.
        boss.AdjustCurrentHealth(-15);
        EngineLoop.Frame();
        Assert.Equal(1, AmmoPickupController.Instance.AmmoPacks.Count(p => p.Spawned));
        boss.AdjustCurrentHealth(-5);
        EngineLoop.Frame();
        Assert.Equal(1, AmmoPickupController.Instance.AmmoPacks.Count(p => p.Spawned));

        int clicks = 0;
        var button = HudParts.IngameButton("PlayAgain", HudParts.Hud());
        button.onClick += () => clicks++;
        // A tap while enabled counts once. Once disabled, the button ignores the tap and reports
        // itself disabled.
        Part.Tap(button.gameObject);
        button.SetEnabled(false);
        Part.Tap(button.gameObject);
        Assert.Equal(1, clicks);
        Assert.False(button.GetEnabled());

        Application.LoadLevel(Levels.Menu);
        // Two frames let the menu level build before the dancer is looked up.
        EngineLoop.Frame();
        EngineLoop.Frame();
        var dancer = GameObject.Find("HarlemShake");
        var anim = dancer.GetComponent<Animation>();
        Assert.True(anim.IsPlaying("shakeHead") && anim.IsPlaying("shakeHips"));
        // Head and hip shakes play together, the hips on layer 2 at speed 1.5.
        Assert.Equal(2, anim["shakeHips"].layer);
        Assert.Equal(1.5f, anim["shakeHips"].speed);
        Assert.Empty(EngineLoop.Errors);
    }
}
