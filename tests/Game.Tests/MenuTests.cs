/*
 * Exercises the main menu level end to end through named objects, taps and engine frames. Each
 * test builds the level with Menu, which can first seed the saved "total_score" preference. It
 * then checks the manager's state, UI widgets and PlayerPrefs keys. The lookup helpers search by
 * name on every call, so after Reload they find the objects of the new load. Persistence is proved
 * by Reload, or by quitting and restarting, after which values can only come back from
 * PlayerPrefs. Every test ends with NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The menu level (MenuParts.BuildMenuLevel) driven through taps; objects are found by their unique names.
public class MenuTests : TestBase
{
    /// <summary>
    /// Last picks the most recently registered live object with this name; the `g &amp;&amp;` test
    /// skips destroyed objects, so after a reload the new copy wins. If nothing matches, Last
    /// throws and the test fails.
    /// </summary>
    static GameObject Go(string name) { return EngineLoop.Objects.Last(g => g && g.name == name); }
    static T Get<T>(string name) where T : Component { return Go(name).GetComponent<T>(); }
    static void Tap(string name) { Part.Tap(Go(name)); }
    /// <summary>
    /// activeInHierarchy is false when the object or any of its parents is inactive, so a child of
    /// a hidden panel counts as hidden.
    /// </summary>
    static bool Shown(string name) { return Go(name).activeInHierarchy; }
    /// <summary>
    /// Reads the sprite's enabled flag, not its activity: a sprite can be shown but unlit.
    /// </summary>
    static bool Lit(string name) { return Get<UISprite>(name).enabled; }
    /// <summary>
    /// isEnabled is the button's usable flag, separate from whether it is visible.
    /// </summary>
    static bool Usable(string name) { return Get<UIButton>(name).isEnabled; }
    /// <summary>
    /// Shop items carry the prefix, so Item("Weapon_AK") finds the object "Item_Weapon_AK".
    /// </summary>
    static MainMenu_ShopItem Item(string name) { return Get<MainMenu_ShopItem>("Item_" + name); }
    /// <summary>
    /// Saved reads the persisted score and Balance the manager's in-memory one; tests check both to
    /// prove a change was written, not just shown.
    /// </summary>
    static int Saved { get { return PlayerPrefs.GetInt("total_score"); } }
    static int Balance { get { return MainMenu_Manager.Instance.TotalScore; } }

    /// <summary>The menu level, started (one frame), with the given balance saved before it loads.</summary>
    static void Menu(int balance = -1)
    {
        // The default of -1 leaves the saved score alone, so the level's first-run default applies
        // (5,000 in J2); a balance of 0 is still written.
        if (balance >= 0) PlayerPrefs.SetInt("total_score", balance);
        MenuParts.BuildMenuLevel();
        // One frame lets the new objects run their startup code before the test asserts on them.
        EngineLoop.Frame();
    }

    static void Reload()
    {
        // Loads the menu through Application.LoadLevel instead of building it again; objects of
        // the earlier load may still be registered, and Go's Last picks the newer ones.
        Application.LoadLevel(Levels.Menu);
        EngineLoop.Frame();
        EngineLoop.Frame();
    }

    /// <summary>
    /// The frame after the tap lets the store screen finish opening before its items are tapped.
    /// </summary>
    static void Store() { Tap("StoreButton"); EngineLoop.Frame(); }

    /// <summary>
    /// Any error logged during taps fails the test even when every assert passed.
    /// </summary>
    static void NoErrors() { Assert.Empty(EngineLoop.Errors); }

    [Fact]
    public void J2_BalanceShowsSavedScore_FirstRunWrites5000_RefreshesOnChange()
    {
        // No balance is passed, so this is the first run: 5,000 is written and shown with a
        // thousands separator.
        Menu();
        Assert.Equal("5,000", Get<UILabel>("Balance").text);
        Assert.Equal(5000, Saved);
        Assert.Equal(5000, Balance);
        // ChangeTotalScore adds a delta: 5,000 + 1,234 = 6,234, and the label reads "6,234" with
        // no frame in between, so it refreshes on the change itself.
        MainMenu_Manager.Instance.ChangeTotalScore(1234);
        Assert.Equal("6,234", Get<UILabel>("Balance").text);
        NoErrors();
    }

    [Fact]
    public void J3_StateButtonsSwitchScreens()
    {
        Menu();
        var m = MainMenu_Manager.Instance;
        Assert.Equal(MainMenu_Manager.MenuState.Main, m.ActiveState);
        Assert.True(Shown("MainScreen") && !Shown("StoreScreen") && !Shown("LevelScreen"));
        Store();
        Assert.Equal(MainMenu_Manager.MenuState.Store, m.ActiveState);
        Assert.Equal(MainMenu_Manager.MenuState.Store, m.ActiveScreen.state);
        Assert.True(m.ActiveScreen.ScreenActive);
        Assert.True(Shown("StoreScreen") && !Shown("MainScreen"));
        // No frames between the taps: the screen switch completes inside each tap.
        Tap("StoreBack");
        Tap("PlayButton");
        Assert.Equal(MainMenu_Manager.MenuState.LevelSelect, m.ActiveScreen.state);
        Assert.True(Shown("LevelScreen") && !Shown("MainScreen") && !Shown("StoreScreen"));
        // The other two entries of Screens report inactive, so only the level select screen is
        // active.
        Assert.False(m.Screens[0].ScreenActive || m.Screens[2].ScreenActive);
        NoErrors();
    }

    [Fact]
    public void J4_PopupsDisableTheOtherControls_AndEnableThemWhenHidden()
    {
        Menu();
        EngineLoop.Frame();
        Tap("SettingsButton");
        Assert.False(Usable("StoreButton"));      // Settings_DisableOnPopup (and the manager's list)
        Assert.False(Usable("AddMoneyButton"));   // MainMenu_DisableOnPopup
        Assert.True(Usable("SettingsClose"));
        // A tap on a disabled button must do nothing: the state stays Main.
        Tap("StoreButton");
        Assert.Equal(MainMenu_Manager.MenuState.Main, MainMenu_Manager.Instance.ActiveState);
        Tap("SettingsClose");
        Assert.True(Usable("StoreButton") && Usable("AddMoneyButton"));

        Store();
        // An item is selected first, since the info popup shows the active item.
        Tap("Item_Weapon_Pistol");
        Tap("InfoButton");
        // While the info popup is open even InfoButton is disabled; only InfoClose stays usable.
        Assert.False(Usable("StoreBack") || Usable("AddMoneyButton") || Usable("InfoButton"));
        Assert.True(Usable("InfoClose"));
        Tap("InfoClose");
        Assert.True(Usable("StoreBack") && Usable("AddMoneyButton"));
        NoErrors();
    }

    [Fact]
    public void J5_ClickingAnItemHighlightsIt_AndFillsTheStats()
    {
        Menu();
        Store();
        // Selecting lights the item's "_Light" sprite and fills the shared stat panel from that
        // item's StatsValues.
        Tap("Item_Weapon_AK");
        Assert.True(Lit("Weapon_AK_Light"));
        Assert.Equal("Weapon AK", Get<UILabel>("StatItemName").text);
        Assert.Equal("Damage", Get<UILabel>("StatLabel_0").text);
        Assert.Equal(Item("Weapon_AK").StatsValues[2], Get<UISlider>("StatBar_2").sliderValue);
        // Selecting another item unlights the previous one, and the stat labels follow the item's
        // kind ("Damage" for a weapon, "Armor" for armor).
        Tap("Item_Armor_Heavy");
        Assert.False(Lit("Weapon_AK_Light"));
        Assert.True(Lit("Armor_Heavy_Light"));
        Assert.Equal("Armor Heavy", Get<UILabel>("StatItemName").text);
        Assert.Equal("Armor", Get<UILabel>("StatLabel_0").text);
        Assert.Equal(Item("Armor_Heavy").StatsValues[0], Get<UISlider>("StatBar_0").sliderValue);
        // The info popup's ActiveItem follows the last selection; J8 relies on this.
        Assert.Same(Item("Armor_Heavy"), MainMenu_ShopItem_InfoPopup.Instance.ActiveItem);
        NoErrors();
    }

    [Fact]
    public void J6_BuyTakesThePriceAndSaves_TooFewCoinsChangesNothing()
    {
        Menu();
        Store();
        Assert.True(Shown("Weapon_AK_Buy") && !Shown("Weapon_AK_Equip"));
        // The AK costs 2,000, so buying from the default 5,000 leaves 3,000.
        Assert.Equal("2,000", Get<UILabel>("Weapon_AK_Price").text);
        Tap("Weapon_AK_Buy");
        Assert.Equal(3000, Balance);
        Assert.Equal(3000, Saved);
        Assert.Equal("3,000", Get<UILabel>("Balance").text);
        Assert.Equal(MainMenu_ShopItem.ItemState.Equip, Item("Weapon_AK").State);
        // The new state is saved as the enum's int under "<item>_item_state".
        Assert.Equal((int)MainMenu_ShopItem.ItemState.Equip, PlayerPrefs.GetInt("Weapon_AK_item_state"));
        Assert.True(!Shown("Weapon_AK_Buy") && Shown("Weapon_AK_Equip") && Shown("Weapon_AK_Upgrade"));
        Assert.False(Get<UILabel>("Weapon_AK_Price").enabled);

        // The Minigun costs more than the 3,000 left, so the tap must leave the balance, the saved
        // score, the state and the Buy button unchanged.
        Tap("Weapon_Minigun_Buy"); // 6,000
        Assert.Equal(3000, Balance);
        Assert.Equal(3000, Saved);
        Assert.Equal(MainMenu_ShopItem.ItemState.Buy, Item("Weapon_Minigun").State);
        Assert.Equal(0, PlayerPrefs.GetInt("Weapon_Minigun_item_state"));
        Assert.True(Shown("Weapon_Minigun_Buy"));
        NoErrors();
    }

    [Fact]
    public void J7_EquipWritesTheLevelKeys_DefaultsEquipThemselves_StateComesBackOnReload()
    {
        // 20,000 covers every purchase below; the pistol and the vest are equipped by default on
        // load, so their slot keys are written before any tap.
        Menu(20000);
        Assert.Equal("Weapon_Pistol", PlayerPrefs.GetString("weapon_slot_0_weapon"));
        Assert.Equal("Armor_Vest", PlayerPrefs.GetString("armor_slot_armor"));
        Assert.Equal(MainMenu_ShopItem.ItemState.Equiped, Item("Weapon_Pistol").State);
        Store();
        Assert.True(Lit("WeaponSlot_0_Weapon_Pistol"));
        Tap("Weapon_AK_Buy");
        // Equipping swaps the slot: the AK becomes Equiped, the pistol drops back to Equip, the
        // slot key and the slot's lit sprite follow.
        Tap("Weapon_AK_Equip");
        Assert.Equal("Weapon_AK", PlayerPrefs.GetString("weapon_slot_0_weapon"));
        Assert.Equal(MainMenu_ShopItem.ItemState.Equiped, Item("Weapon_AK").State);
        Assert.Equal(MainMenu_ShopItem.ItemState.Equip, Item("Weapon_Pistol").State);
        Assert.True(Shown("Weapon_AK_Equiped") && Shown("Weapon_Pistol_Equip"));
        Assert.True(Lit("WeaponSlot_0_Weapon_AK") && !Lit("WeaponSlot_0_Weapon_Pistol"));
        // The stat before the upgrade is kept to check after reload that the bonus is applied
        // exactly once.
        float stat = Item("Weapon_AK").StatsValues[0];
        Tap("Weapon_AK_Upgrade");
        Tap("UpgradeButton_0");
        Tap("UpgradeClose");
        Tap("Armor_Heavy_Buy");
        Tap("Armor_Heavy_Equip");
        Assert.Equal("Armor_Heavy", PlayerPrefs.GetString("armor_slot_armor"));
        Assert.Equal(MainMenu_ShopItem.ItemState.Equip, Item("Armor_Vest").State);
        // The revive has no slot key; equipping it writes "revive_equiped".
        Tap("Revive_Buy");
        Tap("Revive_Equip");
        Assert.True(PlayerPrefs.HasKey("revive_equiped"));
        Assert.Equal(MainMenu_ShopItem.ItemState.Equiped, Item("Revive").State);
        // The saved balance after all purchases; after reload the manager must read exactly this.
        int left = Saved;

        // Everything asserted from here on can only come from the saved keys.
        Reload();
        Store();
        Assert.Equal(left, Balance);
        Assert.Equal(MainMenu_ShopItem.ItemState.Equiped, Item("Weapon_AK").State);
        Assert.Equal(1, Item("Weapon_AK").UpgradeLevel);
        // Base stat plus the level 1 bonus, within 4 decimal places: the reload must not add the
        // bonus again.
        Assert.Equal(stat + Item("Weapon_AK").UpgradeLevels[1].UpgradedStats[0], Item("Weapon_AK").StatsValues[0], 4);
        Assert.Equal(MainMenu_ShopItem.ItemState.Equip, Item("Weapon_Pistol").State);
        Assert.Equal(MainMenu_ShopItem.ItemState.Equiped, Item("Armor_Heavy").State);
        Assert.Equal(MainMenu_ShopItem.ItemState.Equiped, Item("Revive").State);
        // An item never bought stays Buy, so the reload does not mark every item owned.
        Assert.Equal(MainMenu_ShopItem.ItemState.Buy, Item("Weapon_RPG").State);
        Assert.True(Shown("Weapon_AK_Equiped") && Lit("WeaponSlot_0_Weapon_AK") && Lit("Weapon_AK_Level1"));
        NoErrors();
    }

    [Fact]
    public void J8_InfoPopupShowsTheActiveItemsNameDescriptionAndPicture()
    {
        Menu();
        Store();
        Assert.False(Shown("InfoName"));
        Tap("Item_Weapon_AK");
        Tap("InfoButton");
        Assert.True(Shown("InfoName") && Shown("InfoClose"));
        Assert.Equal("Weapon AK", Get<UILabel>("InfoName").text);
        Assert.Equal(Item("Weapon_AK").ItemInfoDescription, Get<UILabel>("InfoDescription").text);
        // Only the active item's level 0 info sprite is lit; other items' sprites and higher
        // levels stay unlit.
        Assert.True(Lit("Weapon_AK_InfoLevel0"));
        Assert.False(Lit("Weapon_Pistol_InfoLevel0") || Lit("Weapon_AK_InfoLevel1"));
        Tap("InfoClose");
        Assert.False(Shown("InfoName"));
        NoErrors();
    }

    [Fact]
    public void J9_UpgradeBuysTheNextLevel_UnaffordableOpensAddMoney()
    {
        // WeaponPrices[1] is the AK's price. After buying the AK and level 1 (1,000), 1,999 is
        // left, one short of level 2 at 2,000.
        var ak = MenuParts.WeaponPrices[1];
        Menu(ak + 1000 + 1999); // level 1 costs 1000, level 2 costs 2000
        Store();
        Tap("Weapon_AK_Buy");
        var item = Item("Weapon_AK");
        float before = item.StatsValues[0];
        Tap("Weapon_AK_Upgrade");
        Assert.True(Shown("UpgradePanel"));
        // The upgrade price has no thousands separator, unlike the balance label.
        Assert.Equal("1000", Get<UILabel>("UpgradePrice_0").text);
        // Only the next level can be bought; the one after it shows locked.
        Assert.True(Shown("UpgradeBuy_0") && Shown("UpgradeLocked_1") && Usable("UpgradeButton_0"));
        Tap("UpgradeButton_0");
        Assert.Equal(1999, Balance);
        Assert.Equal(1999, Saved);
        Assert.Equal(1, item.UpgradeLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("Weapon_AK_upgrade_level"));
        // Each upgrade adds that level's UpgradedStats to StatsValues, and the stat bar follows at
        // once.
        Assert.Equal(before + item.UpgradeLevels[1].UpgradedStats[0], item.StatsValues[0], 4);
        Assert.Equal(item.StatsValues[0], Get<UISlider>("StatBar_0").sliderValue);
        // Once bought, row 0 shows owned and checked and row 1 becomes buyable.
        Assert.True(Shown("UpgradeOwned_0") && Lit("UpgradeCheck_0") && Shown("UpgradeBuy_1"));
        Assert.True(Lit("Weapon_AK_PopupLevel1") && !Lit("Weapon_AK_PopupLevel0"));

        Assert.False(Usable("UpgradeButton_1")); // 1,999 left against 2,000: greyed out, as when the popup opens
        Tap("UpgradeButton_1");
        Assert.False(Shown("AddMoneyPanel"));
        // OnUpgrade is called directly because the greyed button ignores the tap; the unaffordable
        // path opens the add money panel and charges nothing.
        MainMenu_UpgradePopup.Instance.OnUpgrade();
        Assert.True(Shown("AddMoneyPanel"));
        Assert.Equal(1, item.UpgradeLevel);
        Assert.Equal(1999, Saved);
        NoErrors();
    }

    [Fact]
    public void Upgrade_EachLevelRaisesItsOwnStats_TheLastOneToo()
    {
        // 100,000 covers the AK and every upgrade level.
        Menu(100000);
        Store();
        Tap("Weapon_AK_Buy");
        var item = Item("Weapon_AK");
        float stat = item.StatsValues[1];
        Tap("Weapon_AK_Upgrade");
        // Level k is bought through row k - 1, and its bonus is UpgradedStats in UpgradeLevels[k];
        // the last pass buys the final level.
        for (int k = 1; k <= MenuParts.UpgradeSteps; k++)
        {
            Tap("UpgradeButton_" + (k - 1));
            stat += item.UpgradeLevels[k].UpgradedStats[1];
            Assert.Equal(k, item.UpgradeLevel);
            Assert.Equal(stat, item.StatsValues[1], 4);
            Assert.Equal(stat, Get<UISlider>("StatBar_1").sliderValue, 4);
        }
        Assert.True(Shown("UpgradeOwned_3") && !Shown("UpgradeBuy_3"));
        Assert.Equal(MenuParts.UpgradeSteps, PlayerPrefs.GetInt("Weapon_AK_upgrade_level"));
        NoErrors();
    }

    [Fact]
    public void J10_SlotsSelect_LockedSlotIsBoughtInItsPopup()
    {
        // 10,000 minus 4,000 for slot 1 leaves 6,000, below slot 2's 8,000.
        Menu(10000);
        Store();
        var slots = Enumerable.Range(0, 3).Select(i => Get<MainMenu_WeaponSlot>("WeaponSlot_" + i)).ToArray();
        Assert.Same(slots[0], MainMenu_WeaponSlot.ActiveSlot);
        Assert.True(Lit("WeaponSlot_0_Selected") && Lit("WeaponSlot_1_Lock"));
        // A locked slot opens the buy panel and does not become the active slot.
        Tap("WeaponSlot_1");
        Assert.True(Shown("SlotBuyPanel"));
        Assert.Equal("Weapon Slot", Get<UILabel>("SlotBuyName").text);
        Assert.Same(slots[0], MainMenu_WeaponSlot.ActiveSlot);
        Tap("SlotBuyButton");
        Assert.False(Shown("SlotBuyPanel"));
        Assert.True(slots[1].Unlocked);
        Assert.False(Lit("WeaponSlot_1_Lock"));
        Assert.Equal(6000, Balance);
        Assert.Equal(6000, Saved);
        Assert.Equal(1, PlayerPrefs.GetInt("weapon_slot_1_unlocked"));
        // Once unlocked, a tap selects the slot and the Selected sprite moves from slot 0.
        Tap("WeaponSlot_1");
        Assert.Same(slots[1], MainMenu_WeaponSlot.ActiveSlot);
        Assert.True(Lit("WeaponSlot_1_Selected") && !Lit("WeaponSlot_0_Selected"));

        Tap("WeaponSlot_2"); // 8,000
        // Unaffordable: the panel stays open and nothing is charged or unlocked.
        Tap("SlotBuyButton");
        Assert.True(Shown("SlotBuyPanel"));
        Assert.False(slots[2].Unlocked);
        Assert.Equal(6000, Balance);
        Tap("SlotBuyClose");

        // No Store tap: slot unlock state is read on load from "weapon_slot_<n>_unlocked".
        Reload();
        Assert.True(Get<MainMenu_WeaponSlot>("WeaponSlot_1").Unlocked);
        Assert.False(Get<MainMenu_WeaponSlot>("WeaponSlot_2").Unlocked);
        Assert.Equal(6000, Balance);
        NoErrors();
    }

    [Fact]
    public void J11_CoinPacks_UnpaidAddsNothing_PaidAddsTheAmountOnce()
    {
        Menu();
        Tap("AddMoneyButton");
        Assert.True(Shown("AddMoneyPanel"));
        // Without a granted purchase the pack only starts one, shown by the overlay; AddMoneyClose
        // is ignored while it runs.
        Tap("CoinPack_1");
        Assert.True(Lit("PurchaseInProgressBG"));
        Assert.Equal("Purchase In Progress...", Get<UILabel>("PurchaseInProgressText").text);
        Tap("AddMoneyClose");
        Assert.True(Shown("AddMoneyPanel"));
        // After 0.2 s the unpaid purchase ends: overlay off, nothing added.
        EngineLoop.Run(0.2f);
        Assert.False(Lit("PurchaseInProgressBG"));
        Assert.Equal(5000, Balance);
        Assert.Equal(5000, Saved);

        // The next purchase is granted: pack 2 adds 25,000 (5,000 to 30,000), and only once across
        // the 0.5 s run.
        GoogleIAB.TestGrantNextPurchase();
        Tap("CoinPack_2");
        EngineLoop.Run(0.5f);
        Assert.False(Lit("PurchaseInProgressBG"));
        Assert.Equal(30000, Balance);
        Assert.Equal(30000, Saved);
        Assert.Equal("30,000", Get<UILabel>("Balance").text);
        NoErrors();
    }

    [Fact]
    public void J12_RewardedVideo_NoAdHidesTheButton_AnAdAddsItsAmountWithMusicMuted()
    {
        Menu();
        var music = Get<AudioSource>("MenuMusic");
        Assert.True(music.isPlaying && !music.mute);
        // Makes an ad available in the menu's zone with a 750 coin reward.
        AdColony.TestMakeAdAvailable(MenuParts.AdZone, "coins", 750);
        Tap("AddMoneyButton");
        Assert.True(Shown("WatchAdButton"));
        Tap("WatchAdButton");
        // Music is muted while the ad plays and unmuted when it ends with the reward: 5,000 + 750
        // = 5,750.
        Assert.True(music.mute);
        EngineLoop.Run(0.2f);
        Assert.False(music.mute);
        Assert.Equal(5750, Balance);
        Assert.Equal(5750, Saved);
        Tap("AddMoneyClose");

        // The ad was used up: the button is hidden and a tap on it does nothing.
        Tap("AddMoneyButton");
        Assert.False(Shown("WatchAdButton"));
        Tap("WatchAdButton");
        EngineLoop.Run(0.2f);
        Assert.Equal(5750, Saved);
        Tap("AddMoneyClose");
        // Availability is checked each time the panel opens, so a new ad brings the button back.
        AdColony.TestMakeAdAvailable(MenuParts.AdZone, "coins", 750);
        Tap("AddMoneyButton");
        Assert.True(Shown("WatchAdButton"));
        NoErrors();
    }

    [Fact]
    public void J13_AdWindowShowsAfterASecond_CloseLinkAndNeverShow()
    {
        Menu();
        var camera = Get<Camera>("GrannyCamera");
        Assert.False(Shown("AdPanel"));
        // 1.1 s is just past the one second delay before the window shows.
        EngineLoop.Run(1.1f);
        Assert.True(Shown("AdPanel"));
        // While the window is up the camera and the other controls are disabled.
        Assert.False(camera.enabled);
        Assert.False(Usable("StoreButton") || Usable("AddMoneyButton"));
        Tap("AdClose");
        Assert.False(Shown("AdPanel"));
        Assert.True(camera.enabled && Usable("StoreButton") && Usable("AddMoneyButton"));

        var window = Get<MainMenu_AdWindow>("AdWindow");
        // ShowWindow reopens the window directly, without waiting for the delay.
        window.ShowWindow();
        Tap("AdLink");
        Assert.Equal(MenuParts.AdUrl, Application.OpenedURL);
        Assert.False(Shown("AdPanel"));
        Assert.True(Usable("StoreButton"));
        window.ShowWindow();
        // "Never" writes hideAdWindow = 1, so after a reload and 1.5 s the window stays hidden and
        // the controls and camera stay enabled.
        Tap("AdNever");
        Assert.Equal(1, PlayerPrefs.GetInt("hideAdWindow"));
        Assert.True(Usable("StoreButton"));

        Reload();
        EngineLoop.Run(1.5f);
        Assert.False(Shown("AdPanel"));
        Assert.True(Usable("StoreButton") && Get<Camera>("GrannyCamera").enabled);
        NoErrors();
    }

    [Fact]
    public void J14_AboutUsShowsAndHidesItsGuiTexturesAndTexts()
    {
        Menu();
        // The about page uses legacy GUITexture and GUIText, toggled through their enabled flags.
        Assert.False(Get<GUITexture>("AboutPicture").enabled || Get<GUIText>("AboutText").enabled);
        Tap("AboutButton");
        Assert.True(Get<GUITexture>("AboutPicture").enabled && Get<GUIText>("AboutText").enabled);
        Tap("AboutClose");
        Assert.False(Get<GUITexture>("AboutPicture").enabled || Get<GUIText>("AboutText").enabled);
        NoErrors();
    }

    [Fact]
    public void J15_Settings_CheckBoxesSaveUnderTheirNames_MusicAndInvert_SensitivityWithin1To10()
    {
        Menu();
        // A swipe look wired to the invert checkbox, activated and stepped one frame so it reads
        // touches.
        var look = Part.Add<SwipeLook>(Part.New("Look"), s => s.InvertCheckBox = Get<SettingsMenu_CheckBox>(MenuParts.InvertKey));
        Part.Activate(look.gameObject);
        EngineLoop.Frame();
        Assert.False(Shown(MenuParts.MusicKey));
        Tap("SettingsButton");
        Assert.True(Shown(MenuParts.MusicKey) && Shown("SettingsClose"));
        var music = Get<AudioSource>("MenuMusic");
        // A checkbox saves under its own name: 0 when unchecked, 1 when checked; the music box
        // also mutes the music.
        Tap(MenuParts.MusicKey);
        Assert.Equal(0, PlayerPrefs.GetInt(MenuParts.MusicKey));
        Assert.False(Get<UICheckbox>(MenuParts.MusicKey).isChecked);
        Assert.True(music.mute);
        Tap(MenuParts.MusicKey);
        Assert.Equal(1, PlayerPrefs.GetInt(MenuParts.MusicKey));
        Assert.False(music.mute);

        Tap(MenuParts.InvertKey);
        Assert.Equal(1, PlayerPrefs.GetInt(MenuParts.InvertKey));
        // The touch moves from y 300 to 350, a +50 swipe; with invert on, SwipeDirection.y must be
        // -50.
        Input.SetTouches(NewTouch(800, 300, TouchPhase.Began));
        EngineLoop.Frame();
        Input.SetTouches(NewTouch(800, 350, TouchPhase.Moved));
        EngineLoop.Frame();
        Assert.Equal(-50f, look.SwipeDirection.y, 3);

        // Sensitivity starts at 5 and shows two digits. Six taps down would reach -1 but stop at
        // 1; twelve taps up stop at 10.
        Assert.Equal("05", Get<UILabel>("SensitivityValue").text);
        for (int i = 0; i < 6; i++) Tap("SensitivityMinus");
        Assert.Equal("01", Get<UILabel>("SensitivityValue").text);
        for (int i = 0; i < 12; i++) Tap("SensitivityPlus");
        Assert.Equal("10", Get<UILabel>("SensitivityValue").text);
        Tap("SettingsClose");
        Assert.False(Shown(MenuParts.MusicKey));
        // Clears the touches so the restarted menu sees none.
        Input.SetTouches();

        // Quit in the menu (the sensitivity is stored in its OnDestroy), then start again from the saved file.
        Program.Quit();
        EngineLoop.Reset();
        Menu();
        Assert.Equal("10", Get<UILabel>("SensitivityValue").text);
        Assert.True(Get<SettingsMenu_CheckBox>(MenuParts.InvertKey).CheckEnabled);
        NoErrors();
    }

    [Fact]
    public void J16_SelectableLevelLoadsItsLevel()
    {
        Menu();
        // A no-op loader keeps the play level from being built while loadedLevel is still
        // recorded.
        EngineLoop.LevelLoader = level => { };
        // The level screen is hidden, so the tap does nothing and the level stays 0.
        Tap("Level_Play"); // hidden: nothing
        EngineLoop.Frame();
        Assert.Equal(0, Application.loadedLevel);
        Tap("PlayButton");
        Tap("Level_Play");
        EngineLoop.Frame();
        Assert.Equal(Levels.Play, Application.loadedLevel);
        NoErrors();
    }

    [Fact]
    public void J17_AnimatorIdleCycle_ButtonAudio_ShopArrowTween()
    {
        Menu();
        var arrow = Get<iTweenEvent>("ShopArrow");
        // Opening the store must play the arrow tween exactly once more.
        int plays = arrow.playCount;
        Store();
        Assert.Equal(plays + 1, arrow.playCount);
        var anim = Get<Animation>("GrannyMesh");
        Assert.True(anim.IsPlaying("idle"));
        // The idle cycle is idle2, idle, idle3, idle. Each step waits up to 11 s in 1/30 s frames
        // for that clip alone to play, and the clip name labels a failure.
        foreach (var clip in new[] { "idle2", "idle", "idle3", "idle" })
        {
            float t = 0f;
            while (!Only(anim, clip) && t < 11f) { EngineLoop.Frame(); t += 1 / 30f; }
            Assert.True(Only(anim, clip), clip);
        }

        var click = new AudioClip { name = "click" };
        // PlayClip sets the clip on the ButtonAudio source and starts it.
        MainMenu_ButtonAudio.Instance.PlayClip(click);
        Assert.Same(click, Get<AudioSource>("ButtonAudio").clip);
        Assert.True(Get<AudioSource>("ButtonAudio").isPlaying);

        NoErrors();
    }

    static bool Only(Animation anim, string clip)
    {
        // True only when the given clip is the one of the three that plays.
        return new[] { "idle", "idle2", "idle3" }.All(c => anim.IsPlaying(c) == (c == clip));
    }

    [Fact]
    public void J18_SmsCreditAddsItsAmountAndSaves()
    {
        Menu();
        // Activating the credit object adds 999,999 on the next frame: 5,000 + 999,999 =
        // 1,004,999.
        Go("SmsCredit").SetActive(true);
        EngineLoop.Frame();
        Assert.Equal(5000 + 999999, Balance);
        Assert.Equal(5000 + 999999, Saved);
        Assert.Equal("1,004,999", Get<UILabel>("Balance").text);
        NoErrors();
    }
}
