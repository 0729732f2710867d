/*
 * Drives the player rig from PlayerParts.Player with scripted input and frame stepping, and checks
 * what its components and the HUD report. The four tests cover touch joystick and swipe look with
 * invert, aim and desktop keys; the saved weapon and armour loadout; slot switching through the
 * HUD weapon button; and damage split between armour and health with the hit indicator.
 * PlayerPrefs and input are set before the EngineLoop.Run or Frame calls whose updates must read
 * them. EngineLoop.Reset partway through a test starts a second scenario from an empty world, and
 * each scenario ends by asserting that no frame logged an error.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : TestBase
{
    /// <summary>
    /// Builds a touch with an explicit finger id, so two fingers can be in play at once; NewTouch
    /// only makes finger 0.
    /// </summary>
    static Touch T(int id, float x, float y, TouchPhase phase) { return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase }; }

    [Fact]
    public void J21_JoystickMovesRelativeToCameraYaw_SwipeTurnsCamera_InvertAndAim_KeysOnDesktop()
    {
        var player = PlayerParts.Player(Vector3.zero);
        EngineLoop.Run(1f);
        var cam = Camera.main.GetComponent<CameraTest>();
        // The camera yaw is set to 90 before the drag because the joystick direction is taken
        // relative to it, so an upward drag should move the player along +x instead of +z.
        cam.X = 90f;
        // Began and Moved come in separate frames so the joystick has its origin before it sees
        // the 100-pixel upward offset.
        Input.SetTouches(T(0, 100, 100, TouchPhase.Began));
        EngineLoop.Frame();
        Input.SetTouches(T(0, 100, 200, TouchPhase.Moved));
        EngineLoop.Run(1f);
        var p = player.transform.position;
        Assert.True(p.x > 5f && Mathf.Abs(p.z) < 1.5f, "moved along the camera's yaw (+x): " + p);
        Assert.InRange(player.transform.eulerAngles.y, 85f, 95f);
        Assert.True(player.transform.Find("Mesh").animation.IsPlaying("runForward"));
        Assert.Equal(p.magnitude * 0.5, LevelStats.DistanceTravelled, 0.3); // half the ground covered, at any frame time
        Input.SetTouches(T(0, 100, 80, TouchPhase.Moved)); // pulled a little back: a slow walk backward
        EngineLoop.Run(0.5f);
        var motor = player.GetComponent<TP_Motor>();
        var anim = player.transform.Find("Mesh").animation;
        Assert.True(anim.IsPlaying("walkBackward"));
        // The backward walk clip's speed must equal the controller's real speed over
        // BackwardSpeed, times 5, so the animation rate follows how far the stick is pulled back.
        Assert.Equal(player.GetComponent<CharacterController>().velocity.magnitude / motor.BackwardSpeed * 5f, anim["walkBackward"].speed, 3);

        // Finger 0 ends in the same frame that finger 1 starts at (700, 300), the swipe area, so
        // the next move of (50, 20) is read as a look swipe and not as joystick input.
        Input.SetTouches(T(0, 100, 100, TouchPhase.Ended), T(1, 700, 300, TouchPhase.Began));
        EngineLoop.Frame();
        Input.SetTouches(T(1, 750, 320, TouchPhase.Moved));
        EngineLoop.Frame();
        Assert.Equal(new Vector2(50, 20), SwipeLook.Instance.SwipeDirection);
        // Yaw is 90 plus 50 pixels times XSpeed, and pitch is -20 times YSpeed, so a positive
        // screen-y swipe lowers Y.
        Assert.Equal(90f + 50f * cam.XSpeed, cam.X, 3);
        Assert.Equal(-20f * cam.YSpeed, cam.Y, 3);
        // After the invert tap, a (10, -10) move leaves pitch at -10 times YSpeed, and the
        // checkbox state is persisted as 1 under the checkbox's own name.
        Part.Tap(GameObject.Find(PlayerParts.InvertCheckBoxName));
        Input.SetTouches(T(1, 760, 330, TouchPhase.Moved));
        EngineLoop.Frame();
        Assert.Equal(new Vector2(10, -10), SwipeLook.Instance.SwipeDirection);
        Assert.Equal(-10f * cam.YSpeed, cam.Y, 3);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerParts.InvertCheckBoxName));
        // Clearing all touches keeps the swipe from running on while the aim button is tapped.
        Input.SetTouches();

        var controller = player.GetComponent<TP_Controller>();
        // The aim button toggles AimMode: the first tap turns it on and the second turns it off.
        Part.Tap(HudParts.Get<Transform>("AimButton").gameObject);
        Assert.True(controller.AimMode);
        Part.Tap(HudParts.Get<Transform>("AimButton").gameObject);
        Assert.False(controller.AimMode);
        Assert.Empty(EngineLoop.Errors);

        EngineLoop.Reset();
        // Sensitivity is saved before the player is built so the camera picks it up at creation.
        PlayerPrefs.SetInt("Sensitivity", 10);
        SystemInfo.deviceType = DeviceType.Desktop;
        player = PlayerParts.Player(Vector3.zero);
        EngineLoop.Run(1f);
        // On desktop the Horizontal axis alone strafes the player, covering more than 2 units
        // along +x in 0.5 s.
        Input.SetAxis("Horizontal", 1f);
        EngineLoop.Run(0.5f);
        Assert.True(player.transform.position.x > 2f, "strafed right: " + player.transform.position);
        // Holding mouse button 1 (the right button) enters aim mode on desktop.
        Input.SetMouseButton(1, true);
        EngineLoop.Frame();
        Assert.True(player.GetComponent<TP_Controller>().AimMode);
        cam = Camera.main.GetComponent<CameraTest>(); // the saved sensitivity 10 doubles the turn
        float yaw = cam.X;
        // Swipe look still runs from touches on desktop. A 50-pixel move turns yaw by 50 times
        // XSpeed, doubled by the saved sensitivity.
        Input.SetTouches(T(1, 700, 300, TouchPhase.Began));
        EngineLoop.Frame();
        Input.SetTouches(T(1, 750, 300, TouchPhase.Moved));
        EngineLoop.Frame();
        Assert.Equal(yaw + 50f * cam.XSpeed * 2f, cam.X, 3);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J22_SavedLoadoutSpawnsWeaponWithUpgradesAndArmour()
    {
        // The loadout keys are written before the player is built, because the weapon and armour
        // are spawned from them.
        PlayerPrefs.SetString("weapon_slot_0_weapon", "Weapon_AK");
        PlayerPrefs.SetInt("Weapon_AK_upgrade_level", 2);
        PlayerPrefs.SetString("armor_slot_armor", "Armor_Heavy");
        var player = PlayerParts.Player(Vector3.zero);
        EngineLoop.Run(1f);
        var ak = player.GetComponentInChildren<Weapon_AK>();
        Assert.Same(ak, player.GetComponent<PlayerManager>().ActiveWeapon);
        // With upgrade level 2 saved, MaxAmmo is expected to total 320, and the gun starts with a
        // full magazine.
        Assert.Equal(120 + 200, ak.MaxAmmo);
        Assert.Equal(320, ak.CurrentAmmo);
        // The spread and auto-aim angle are the values expected for the level-2 AK.
        Assert.Equal(0.04f, ak.NormalSpread.x, 4);
        Assert.Equal(0.02f, ak.NormalSpread.y, 4);
        Assert.Equal(40f, ak.AutoAimAngle);
        var model = ak.transform.Find("Model");
        // Level 2 shows the foregrip attachment but not the sight.
        Assert.NotNull(model.Find("Attachment_Upgrade_AK_Foregrip"));
        Assert.Null(model.Find("Attachment_Upgrade_AK_Sight"));
        var hudInfo = ak.GetComponent<WeaponHUDInfo>();
        // The HUD icon sprite name carries the upgrade level.
        Assert.Equal("HUD_AK_2", hudInfo.activeIcon.spriteName);
        Assert.True(hudInfo.activeIcon.enabled);
        Assert.Equal("320", HudParts.Get<UILabel>("AmmoDisplay").text);

        // The armour is spawned under the ArmorSlot object, registered on PlayerHealth, and wired
        // to the HUD ArmorBar.
        var armor = PlayerHealth.Instance.Armor;
        Assert.Equal("ArmorSlot", armor.transform.parent.name);
        Assert.Equal(100, armor.MaxArmor);
        Assert.Same(HudParts.Get<UISlider>("ArmorBar"), armor.ArmorBar);
        PlayerPrefs.SetString("armor_slot_armor", "Armor_Bare"); // a saved armour whose prefab has no PlayerArmor
        // A second armour slot whose prefab lacks the armour component must leave the registered
        // armour in place and log no error.
        var slot = Part.New("ArmorSlot2");
        Part.Add<ArmorSlot>(slot, a => a.ArmorPrefabs = new[] { Part.Prefab("Armor_Bare") });
        Part.Activate(slot);
        Assert.Same(armor, PlayerHealth.Instance.Armor);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J23_WeaponButtonSwitchesSlotsAfterSwitchTime()
    {
        // Only slot 1 is saved, yet slot 0 starts with the pistol, so the pistol is the default
        // for slot 0.
        PlayerPrefs.SetString("weapon_slot_1_weapon", "Weapon_Minigun");
        var player = PlayerParts.Player(Vector3.zero);
        EngineLoop.Run(1f);
        var manager = player.GetComponent<PlayerManager>();
        var selection = player.GetComponent<WeaponSelection>();
        Assert.IsType<Weapon_Pistol>(manager.ActiveWeapon);
        var button = HudParts.Get<Transform>("WeaponButton").gameObject;

        // The slot index moves on the first tap, before the switch time has passed; the second tap
        // is dropped, so the index stays at 1.
        Part.Tap(button);
        Part.Tap(button); // ignored while switching
        Assert.Equal(1, selection.WeaponSlotID);
        Assert.True(HudParts.Get<TweenPosition>("WeaponIcons").enabled); // the icon slides out
        Assert.True(selection.IsSwitching);
        // The active weapon only changes once the switch time has passed, which lies between 0.3 s
        // and 0.6 s.
        EngineLoop.Run(0.3f);
        Assert.IsType<Weapon_Pistol>(manager.ActiveWeapon);
        EngineLoop.Run(0.3f);
        Assert.IsType<Weapon_Minigun>(manager.ActiveWeapon);
        // Switching deactivates the old slot's object and activates the new one's.
        Assert.False(selection.weaponSlots[0].gameObject.activeSelf);
        Assert.True(selection.weaponSlots[1].gameObject.activeSelf);
        Assert.Equal("300", HudParts.Get<UILabel>("AmmoDisplay").text);

        Part.Tap(button); // slot 2 is empty: the index moves, nothing is selected
        EngineLoop.Run(0.6f);
        Assert.Equal(2, selection.WeaponSlotID);
        Assert.IsType<Weapon_Minigun>(manager.ActiveWeapon);
        // From slot 2 the index wraps back to 0.
        Part.Tap(button);
        EngineLoop.Run(0.6f);
        Assert.Equal(0, selection.WeaponSlotID);
        Assert.IsType<Weapon_Pistol>(manager.ActiveWeapon);
        Assert.Empty(EngineLoop.Errors);

        EngineLoop.Reset(); // no weapon in slot 0: nothing is selected at start, the button selects the next slot
        PlayerPrefs.SetString("weapon_slot_1_weapon", "Weapon_Minigun");
        player = PlayerParts.Player(Vector3.zero);
        // Slot 0's prefab is cleared after the player is built but before the first frame runs, so
        // nothing spawns there.
        player.GetComponent<WeaponSelection>().weaponSlots[0].WeaponPrefab = null;
        EngineLoop.Run(1f);
        var fire = HudParts.Get<Transform>("FireButton").gameObject; // held with no weapon to fire
        // Pressing and releasing fire with no active weapon must not log an error.
        fire.SendMessage("OnPress", true);
        EngineLoop.Frame();
        fire.SendMessage("OnPress", false);
        Assert.Empty(EngineLoop.Errors);
        Part.Tap(HudParts.Get<Transform>("WeaponButton").gameObject);
        EngineLoop.Run(0.6f);
        Assert.IsType<Weapon_Minigun>(player.GetComponent<PlayerManager>().ActiveWeapon);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J37_DamageGoesToArmourFirst_ArmourRechargesAfterDelay_HitIndicatorShowsSide()
    {
        var player = PlayerParts.Player(Vector3.zero);
        EngineLoop.Run(1f);
        var health = PlayerHealth.Instance;
        var armor = health.Armor;
        var left = HudParts.Get<UISprite>("HitIndicator/Left");
        Assert.False(left.enabled);

        health.HitDirection = Vector3.right; // a shot travelling right: it came from the left
        // 30 damage against full armour of 100 leaves 70 armour and health untouched.
        health.AdjustCurrentHealth(-30);
        EngineLoop.Frame();
        Assert.Equal(70f, armor.CurArmor);
        Assert.Equal(100, health.curHealth);
        // A hit plays the taunt clip on the taunt manager.
        Assert.Equal("tauntHit", Audio_TauntManager.Instance.audio.clip.name);
        Assert.True(left.enabled);
        Assert.False(HudParts.Get<UISprite>("HitIndicator/Right").enabled);

        // 80 damage against the 70 armour left depletes it, plays the depletion sound and counts
        // it once. The extra 10 doesn't reach health in this hit.
        health.AdjustCurrentHealth(-80);
        Assert.True(armor.Depleted);
        Assert.True(player.audio.isPlaying); // the armour-depleted sound
        Assert.Equal(1, LevelStats.ArmorDepletedCounter);
        Assert.Equal(100, health.curHealth);
        health.HitDirection = player.transform.forward; // from behind
        // With the armour depleted, 20 damage comes off health, giving 80, and the health bar
        // reads 0.8.
        health.AdjustCurrentHealth(-20);
        EngineLoop.Frame();
        Assert.Equal(80, health.curHealth);
        Assert.Equal(0.8f, HudParts.Get<UISlider>("HealthBar").sliderValue, 3);
        Assert.True(HudParts.Get<UISprite>("HitIndicator/Bottom").enabled);

        // After 2.5 s the armour is still at 0, inside its recharge delay. By 4 s it is refilling,
        // no longer depleted, and the armour bar shows CurArmor over MaxArmor.
        EngineLoop.Run(2.5f);
        Assert.Equal(0f, armor.CurArmor);
        EngineLoop.Run(1.5f);
        Assert.True(armor.CurArmor > 0f && !armor.Depleted);
        Assert.Equal(armor.CurArmor / armor.MaxArmor, HudParts.Get<UISlider>("ArmorBar").sliderValue, 3);
        Assert.Empty(EngineLoop.Errors);
    }
}
