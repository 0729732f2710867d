// Scene parts: MenuParts. The menu level (1): the manager, the balance, the screens (main, level select, store),
// the shop with its weapon, armour and revive items, the weapon slots, the popups, the ad window, about us,
// the settings, the level buttons and the menu's life (animator, button audio, shop arrow). Object names are
// unique in the level; the settings objects are named as the PlayerPrefs keys they save.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every object of the menu level under one root, with string names doubling as lookup
/// paths; several builders find objects made by earlier ones through transform.Find, so the call
/// order in BuildMenuLevel matters.
/// </summary>
public static class MenuParts
{
    public const string MusicKey = "Music", SoundKey = "Sound", InvertKey = "InvertLook", SensitivityKey = "Sensitivity";
    public const string AdZone = "menu_coins";
    public const string AdUrl = "https://example.com/more-games";

    /// <summary>Shop weapons (their prefab names are what the level's WeaponSlot looks for), prices, first stat values.</summary>
    public static readonly string[] Weapons = { "Weapon_Pistol", "Weapon_AK", "Weapon_Shotgun", "Weapon_Minigun", "Weapon_RPG" };
    /// <summary>
    /// Prices pair with Weapons by index, so both arrays must keep the same length and order; a
    /// price of 0 makes that item free and equipped from the start (the pistol here).
    /// </summary>
    public static readonly int[] WeaponPrices = { 0, 2000, 3500, 6000, 9000 };
    public static readonly string[] Armors = { "Armor_Vest", "Armor_Heavy" };
    public static readonly int[] ArmorPrices = { 0, 5000 };
    /// <summary>
    /// UpgradeSteps sets both the number of buttons in the upgrade popup and the levels of each
    /// weapon (UpgradeSteps + 1, counting the base level); SlotCount sets how many weapon slots the
    /// store gets.
    /// </summary>
    public const int UpgradeSteps = 4, SlotCount = 3, RevivePrice = 1000;
    /// <summary>The level screen's GUITexture button, in pixels of 960 x 640.</summary>
    public static readonly Rect LoadLevelButtonInset = new Rect(380, 240, 200, 80);

    /// <summary>
    /// Builds the whole menu under one inactive root, wires the scripts' cross references, and only
    /// then activates the root.
    /// </summary>
    public static void BuildMenuLevel()
    {
        // With no parent, Part.New leaves this root inactive, so no script beneath it wakes until
        // Part.Activate at the end of this method.
        var root = Part.New("Menu");
        var manager = AddManager(root);
        AddBalance(root);
        // Settings come first because the main screen needs them for its settings button and
        // AddMusic later finds the music checkbox inside them.
        var settings = AddSettings(root);
        var main = AddMainScreen(root, settings);
        var levels = AddLevelScreen(root);
        // The store screen must exist before AddInfoPopup, which finds StoreScreen/InfoButton
        // under the root.
        var store = AddStoreScreen(root);
        // Both popups must exist before the shop items, which find InfoPictures and UpgradePanel
        // inside them to place their level pictures.
        var info = AddInfoPopup(root);
        var upgrade = AddUpgradePopup(root);
        AddWeaponStats(store);
        var items = new List<MainMenu_ShopItem>();
        var icons = new List<UISprite>();
        var shelf = Part.New("Items", store);
        // Weapons get ranks 0 to 4 from their index, armour ranks 0 and 1, and the revive rank 0;
        // the rank scales upgrade prices and starting stats in AddShopItem.
        for (int i = 0; i < Weapons.Length; i++)
            items.Add(AddShopItem(shelf, info, upgrade, MainMenu_ShopItem.ItemType.Weapon, Weapons[i], WeaponPrices[i], i, icons));
        for (int i = 0; i < Armors.Length; i++)
            items.Add(AddShopItem(shelf, info, upgrade, MainMenu_ShopItem.ItemType.Armor, Armors[i], ArmorPrices[i], i, icons));
        items.Add(AddShopItem(shelf, info, upgrade, MainMenu_ShopItem.ItemType.Revive, "Revive", RevivePrice, 0, icons));
        // Only weapons add to the icons list, so with five weapons the upgrade popup ends with
        // five icons; this replaces the empty array AddUpgradePopup set, still before anything
        // wakes.
        upgrade.upgradeIcons = icons.ToArray();
        var equipment = manager.GetComponent<MainMenu_EquipmentManager>();
        equipment.ShopItems = items.ToArray();
        equipment.WeaponSlots = AddWeaponSlots(store);
        var slotPopup = AddSlotBuyPopup(root);
        // AddMoneyPopup finds AddMoneyButton directly under the root, so AddBalance must run
        // before it.
        var money = AddMoneyPopup(root);
        AddAdWindow(root);
        // Reuses the AboutButton made by AddMainScreen as the about window's opener; the path
        // fails if that button is renamed or moved.
        AddAboutUs(root, main.transform.Find("AboutButton").GetComponent<MainMenu_Button>());
        AddShopArrow(store);
        AddAnimator(root);
        AddButtonAudio(root);
        AddMusic(root, settings.transform.Find(MusicKey).GetComponent<SettingsMenu_CheckBox>());
        AddSmsCredit(root);
        // Each menu state maps to exactly one screen object; the main state shows MainScreen, and
        // so on.
        manager.GetComponent<MainMenu_Manager>().Screens = new[]
        {
            MenuScreen(MainMenu_Manager.MenuState.Main, main),
            MenuScreen(MainMenu_Manager.MenuState.LevelSelect, levels),
            MenuScreen(MainMenu_Manager.MenuState.Store, store),
        };
        // Only these five popups are given to the popup blocker; the ad window and the about
        // window are not in this list.
        manager.GetComponent<MainMenu_DisableOnPopup>().popupObjects = new[] { info.gameObject, upgrade.gameObject, slotPopup.gameObject, money.gameObject, settings.gameObject };
        // All fields are set by now, so every script under the root sees them when activation runs
        // its Awake.
        Part.Activate(root);
        // These two calls run after activation and are not children of the menu root.
        EndParts.DailyGoalMenu();
        PlayerParts.Dancer(new Vector3(2f, 0f, 3f));
    }

    /// <summary>
    /// Wraps one screen object as the single element that a menu state shows.
    /// </summary>
    static MainMenu_Screen MenuScreen(MainMenu_Manager.MenuState state, GameObject element)
    {
        return new MainMenu_Screen { state = state, screenElements = new[] { element } };
    }

    // ---- small pieces ----

    public static MainMenu_Button Button(string name, GameObject parent)
    {
        // UIButton goes on first, then MainMenu_Button on the same object, which is the component
        // returned.
        var go = Part.New(name, parent);
        Part.Add<UIButton>(go);
        return Part.Add<MainMenu_Button>(go);
    }

    public static UISprite Sprite(string name, GameObject parent, string spriteName = "")
    {
        return Part.Add<UISprite>(Part.New(name, parent), s => s.spriteName = spriteName);
    }

    public static UILabel Label(string name, GameObject parent, string text = "")
    {
        return Part.Add<UILabel>(Part.New(name, parent), l => l.text = text);
    }

    /// <summary>A picture that the popups and slots hide and show through MainMenu_ShopItem_Sprite.</summary>
    static UISprite ItemSprite(string name, GameObject parent, string spriteName = "")
    {
        // The MainMenu_ShopItem_Sprite companion is what lets popups and slots switch this picture
        // on and off.
        var s = Sprite(name, parent, spriteName);
        Part.Add<MainMenu_ShopItem_Sprite>(s.gameObject);
        return s;
    }

    /// <summary>
    /// A menu button that also carries a MainMenu_ChangeStateButton pointing at the target state
    /// and at its own button.
    /// </summary>
    static MainMenu_Button StateButton(string name, GameObject parent, MainMenu_Manager.MenuState state)
    {
        var b = Button(name, parent);
        Part.Add<MainMenu_ChangeStateButton>(b.gameObject, c => { c.button = b; c.TargetState = state; });
        return b;
    }

    // ---- the parts ----

    /// <summary>The manager with the equipment manager, the stats reset switch (off) and the popup blocker.</summary>
    public static GameObject AddManager(GameObject root)
    {
        // All four manager scripts share one object; BuildMenuLevel later fetches
        // MainMenu_Manager, the equipment manager and the popup blocker from it with GetComponent.
        var go = Part.New("MenuManager", root);
        Part.Add<MainMenu_Manager>(go);
        Part.Add<MainMenu_EquipmentManager>(go);
        Part.Add<DeleteStatsYOLO>(go);
        Part.Add<MainMenu_DisableOnPopup>(go);
        return go;
    }

    /// <summary>The coin balance label and the button that opens the add-money popup beside it.</summary>
    public static MainMenu_ScoreText AddBalance(GameObject root)
    {
        var label = Label("Balance", root);
        Button("AddMoneyButton", root);
        // The score script gets the balance label as its gui, on the label's own object.
        return Part.Add<MainMenu_ScoreText>(label.gameObject, s => s.gui = label);
    }

    public static GameObject AddMainScreen(GameObject root, SettingsMenu settings)
    {
        var go = Part.New("MainScreen", root);
        StateButton("PlayButton", go, MainMenu_Manager.MenuState.LevelSelect);
        StateButton("StoreButton", go, MainMenu_Manager.MenuState.Store);
        Button("AboutButton", go);
        // The settings menu keeps the main screen's settings button object, and the screen gets a
        // Settings_DisableOnPopup that points back at the settings menu.
        settings.SettingsButtonObject = Button("SettingsButton", go).gameObject;
        Part.Add<Settings_DisableOnPopup>(go, d => d.settingsMenu = settings);
        return go;
    }

    /// <summary>The level select screen: the play level, the second play level (through the loading level), the
    /// tutorial again, back, and a legacy GUITexture button to the play level.</summary>
    public static GameObject AddLevelScreen(GameObject root)
    {
        var go = Part.New("LevelScreen", root);
        AddLevelButton(go, "Level_Play", Levels.Play);
        AddLevelButton(go, "Level_Play2", Levels.Loading);
        AddLevelButton(go, "Level_Tutorial", Levels.Tutorial);
        WorldParts.LoadLevelButton(Levels.Play, LoadLevelButtonInset, go);
        StateButton("LevelBack", go, MainMenu_Manager.MenuState.Main);
        return go;
    }

    /// <summary>
    /// Pairs a menu button with the level index it loads.
    /// </summary>
    public static MainMenu_SelectableLevel AddLevelButton(GameObject parent, string name, int level)
    {
        var b = Button(name, parent);
        return Part.Add<MainMenu_SelectableLevel>(b.gameObject, l => { l.button = b; l.levelToLoad = level; });
    }

    public static GameObject AddStoreScreen(GameObject root)
    {
        // The InfoButton made here is what AddInfoPopup later finds as its opener.
        var go = Part.New("StoreScreen", root);
        Button("InfoButton", go);
        StateButton("StoreBack", go, MainMenu_Manager.MenuState.Main);
        return go;
    }

    /// <summary>The stat panel: the item's name, three labels whose text depends on the item's type, three bars.</summary>
    public static MainMenu_WeaponStats AddWeaponStats(GameObject store)
    {
        var go = Part.New("WeaponStats", store);
        var labels = new List<MainMenu_WeaponStats.StatLabel>();
        var bars = new UISlider[3];
        // Each of the three labels is listed twice below, once with its weapon text and once with
        // its armour text; the revive type gets no label entry.
        string[] weapon = { "Damage", "Fire Rate", "Accuracy" }, armor = { "Armor", "Recharge", "Weight" };
        for (int i = 0; i < 3; i++)
        {
            var label = Label("StatLabel_" + i, go);
            labels.Add(new MainMenu_WeaponStats.StatLabel { type = MainMenu_ShopItem.ItemType.Weapon, label = label, text = weapon[i] });
            labels.Add(new MainMenu_WeaponStats.StatLabel { type = MainMenu_ShopItem.ItemType.Armor, label = label, text = armor[i] });
            // Bars start empty at 0.
            bars[i] = Part.Add<UISlider>(Part.New("StatBar_" + i, go), b => b.sliderValue = 0f);
        }
        var name = Label("StatItemName", go);
        // The stat panel takes the name label, the six type-keyed label entries and the three
        // bars.
        return Part.Add<MainMenu_WeaponStats>(go, s => { s.ItemName = name; s.labels = labels.ToArray(); s.StatBars = bars; });
    }

    /// <summary>
    /// A shop item (named Item_ + its name) with its Buy/Upgrade/Equip/Equiped buttons, price, highlight and one
    /// MainMenu_ItemUpgradeLevel per level; each level's picture goes on the item, in the upgrade popup and in the
    /// info popup. Weapons have UpgradeSteps upgrades; armour and the revive only a base level and no upgrade button.
    /// </summary>
    public static MainMenu_ShopItem AddShopItem(GameObject shelf, MainMenu_ShopItem_InfoPopup info, MainMenu_UpgradePopup upgrade,
        MainMenu_ShopItem.ItemType type, string name, int price, int rank, List<UISprite> upgradeIcons)
    {
        var go = Part.New("Item_" + name, shelf);
        Part.Add<UISprite>(go, s => s.spriteName = "icon_" + name);
        bool weapon = type == MainMenu_ShopItem.ItemType.Weapon;
        // A weapon gets UpgradeSteps + 1 levels (5 with UpgradeSteps 4), level 0 being the base;
        // armour and the revive get only level 0.
        var levels = new MainMenu_ItemUpgradeLevel[weapon ? UpgradeSteps + 1 : 1];
        // These lookups need the info and upgrade popups to be built already; a missing child
        // would make gameObject fail on a null result.
        var pictures = info.transform.Find("InfoPictures").gameObject;
        var popupPictures = upgrade.transform.Find("UpgradePanel").gameObject;
        for (int k = 0; k < levels.Length; k++)
        {
            levels[k] = new MainMenu_ItemUpgradeLevel
            {
                selectionTexture = Sprite(name + "_Level" + k, go, name + "_" + k),
                equipedTexture = Sprite(name + "_EquipedLevel" + k, go, name + "_" + k),
                popupTexture = ItemSprite(name + "_PopupLevel" + k, popupPictures, name + "_" + k),
                infoTexture = ItemSprite(name + "_InfoLevel" + k, pictures, name + "_" + k),
                UpgradeName = name + " Mk" + k,
                UpgradeDescription = k == 0 ? "" : "Level " + k + ": more damage, faster, steadier.",
                UpgradedStats = new[] { 0.04f * k, 0.02f * k, 0.01f * k },
                Price = k * 500 * (rank + 1),
            };
        }
        var icons = new List<UISprite>();
        // Only weapons get an icon in the upgrade panel, added both to this item and to the shared
        // list for the popup.
        if (weapon)
        {
            icons.Add(Sprite(name + "_UpgradeIcon", popupPictures, "icon_" + name));
            upgradeIcons.AddRange(icons);
        }
        var light = Sprite(name + "_Light", go);
        var buy = Button(name + "_Buy", go);
        // Non-weapons get no upgrade button, so UpgradeButton stays null for armour and the
        // revive.
        var up = weapon ? Button(name + "_Upgrade", go) : null;
        var equip = Button(name + "_Equip", go);
        var equiped = Button(name + "_Equiped", go);
        var tag = Sprite(name + "_PriceTag", go);
        var text = Label(name + "_Price", go);
        // The revive has no prefab; every other item gets a fresh inactive prefab named exactly as
        // the item, e.g. Weapon_AK.
        GameObject prefab = type == MainMenu_ShopItem.ItemType.Revive ? null : Part.Prefab(name);
        // A free item starts in the Equip state and is equipped by default; any priced item starts
        // in Buy.
        bool free = price == 0;
        return Part.Add<MainMenu_ShopItem>(go, s =>
        {
            s.Type = type;
            s.State = free ? MainMenu_ShopItem.ItemState.Equip : MainMenu_ShopItem.ItemState.Buy;
            s.EquipedByDefault = free;
            s.SelectedBackgroundLight = light;
            s.BuyButton = buy; s.UpgradeButton = up; s.EquipButton = equip; s.EquipedButton = equiped;
            s.PriceLabel = tag; s.PriceText = text; s.Price = price;
            // Underscores become spaces for display, so Weapon_AK shows as Weapon AK.
            s.ItemInfoName = name.Replace('_', ' ');
            s.ItemInfoDescription = "The " + name.Replace('_', ' ') + " from the shop.";
            s.ItemPrefab = prefab;
            // Starting stats fall with rank except the first: the RPG (rank 4) gets 0.8, 0.3 and
            // 0.4; the heavy armour (rank 1) 0.35, 0.6 and 0.55; the revive all zero.
            s.StatsValues = type == MainMenu_ShopItem.ItemType.Revive ? new[] { 0f, 0f, 0f } : new[] { 0.2f + 0.15f * rank, 0.7f - 0.1f * rank, 0.6f - 0.05f * rank };
            s.UpgradeLevels = levels;
            s.upgradeIcons = icons;
        });
    }

    /// <summary>The weapon slots: a selection frame, a lock picture and one icon per shop weapon (matched by sprite name).</summary>
    public static MainMenu_WeaponSlot[] AddWeaponSlots(GameObject store)
    {
        var holder = Part.New("WeaponSlots", store);
        var slots = new MainMenu_WeaponSlot[SlotCount];
        // Slot prices are 4000 times the index: slot 0 is free, slot 1 costs 4000 and slot 2 costs
        // 8000.
        for (int i = 0; i < SlotCount; i++)
        {
            var b = Button("WeaponSlot_" + i, holder);
            var selected = Sprite("WeaponSlot_" + i + "_Selected", b.gameObject);
            var locked = Sprite("WeaponSlot_" + i + "_Lock", b.gameObject);
            // Every slot gets one hideable icon per shop weapon, named by slot and weapon, with
            // the weapon's icon sprite.
            foreach (var w in Weapons) ItemSprite("WeaponSlot_" + i + "_" + w, b.gameObject, "icon_" + w);
            slots[i] = Part.Add<MainMenu_WeaponSlot>(b.gameObject, s => { s.SelectedTexture = selected; s.BuyTexture = locked; s.Price = 4000 * i; });
        }
        return slots;
    }

    /// <summary>The item info popup: every direct child is one of its elements; the pictures go under InfoPictures.</summary>
    public static MainMenu_ShopItem_InfoPopup AddInfoPopup(GameObject root)
    {
        var go = Part.New("InfoPopup", root);
        Sprite("InfoBackground", go);
        var name = Label("InfoName", go);
        var text = Label("InfoDescription", go);
        Part.New("InfoPictures", go);
        var close = Button("InfoClose", go);
        // The opener is taken from the store screen, so the store must be built first.
        var open = root.transform.Find("StoreScreen/InfoButton").GetComponent<MainMenu_Button>();
        return Part.Add<MainMenu_ShopItem_InfoPopup>(go, p => { p.InfoButton = open; p.CloseButton = close; p.ItemName = name; p.ItemDescription = text; });
    }

    /// <summary>The upgrade popup: per step a button with its three faces (owned, buy, locked), check, price tag, price and text.</summary>
    public static MainMenu_UpgradePopup AddUpgradePopup(GameObject root)
    {
        var go = Part.New("UpgradePopup", root);
        // The panel is named UpgradePanel because AddShopItem finds it by that name to hold the
        // level pictures.
        var panel = Part.New("UpgradePanel", go);
        var buttons = new MainMenu_UpgradePopup.UpgradeButton[UpgradeSteps];
        var checks = new UISprite[UpgradeSteps];
        var tags = new UISprite[UpgradeSteps];
        var prices = new UILabel[UpgradeSteps];
        var texts = new UILabel[UpgradeSteps];
        for (int i = 0; i < UpgradeSteps; i++)
        {
            var b = Button("UpgradeButton_" + i, panel);
            // Each step's button holds three child buttons, one per face, so the popup can show
            // the owned, buyable or locked state.
            buttons[i] = new MainMenu_UpgradePopup.UpgradeButton
            {
                button = b,
                buttonEquiped = Part.Add<UIButton>(Part.New("UpgradeOwned_" + i, b.gameObject)),
                buttonUpgrade = Part.Add<UIButton>(Part.New("UpgradeBuy_" + i, b.gameObject)),
                buttonLocked = Part.Add<UIButton>(Part.New("UpgradeLocked_" + i, b.gameObject)),
            };
            checks[i] = Sprite("UpgradeCheck_" + i, panel);
            tags[i] = Sprite("UpgradePriceTag_" + i, panel);
            prices[i] = Label("UpgradePrice_" + i, panel);
            texts[i] = Label("UpgradeText_" + i, panel);
        }
        var close = Button("UpgradeClose", panel);
        return Part.Add<MainMenu_UpgradePopup>(go, p =>
        {
            p.upgradeButtons = buttons; p.checks = checks; p.priceTags = tags; p.priceText = prices; p.descriptionText = texts;
            // upgradeIcons starts empty here and is filled by BuildMenuLevel once all shop items
            // exist.
            p.closeButton = close; p.menuElements = new[] { panel }; p.upgradeIcons = new UISprite[0];
        });
    }

    public static MainMenu_WeaponSlot_BuyPopup AddSlotBuyPopup(GameObject root)
    {
        var go = Part.New("SlotBuyPopup", root);
        var panel = Part.New("SlotBuyPanel", go);
        var name = Label("SlotBuyName", panel);
        var text = Label("SlotBuyDescription", panel);
        var buy = Button("SlotBuyButton", panel);
        var close = Button("SlotBuyClose", panel);
        return Part.Add<MainMenu_WeaponSlot_BuyPopup>(go, p =>
        {
            p.BuyButton = buy; p.CloseButton = close; p.MenuElements = new[] { panel };
            // The slot popup gets fixed name and description texts, not per-slot ones.
            p.nameLabel = name; p.nameText = "Weapon Slot";
            p.descriptionLabel = text; p.descriptionText = "Take one more weapon into the level.";
        });
    }

    /// <summary>The add-money popup: coin packs for real money, the rewarded video button, the purchase overlay.</summary>
    public static MainMenu_AddMoneyPopup AddMoneyPopup(GameObject root)
    {
        var go = Part.New("AddMoneyPopup", root);
        var panel = Part.New("AddMoneyPanel", go);
        var bg = Sprite("PurchaseInProgressBG", panel);
        var text = Label("PurchaseInProgressText", panel);
        var watch = Button("WatchAdButton", panel);
        var close = Button("AddMoneyClose", panel);
        int[] amounts = { 10000, 25000, 60000 };
        var packs = new MainMenu_AddCashMuney[amounts.Length];
        for (int i = 0; i < packs.Length; i++)
        {
            var b = Button("CoinPack_" + (i + 1), panel);
            // Each pack takes its amount from the same index, so pack 1 gives 10000 coins and pack
            // 3 gives 60000.
            int n = i;
            packs[i] = Part.Add<MainMenu_AddCashMuney>(b.gameObject, m => { m.button = b; m.storeID = "gg2_coin_pack_0" + (n + 1); m.Amount = amounts[n]; m.PurchaseInProgressText = ""; });
        }
        // AddBalance put this button directly under the root, so that call must come first.
        var open = root.transform.Find("AddMoneyButton").GetComponent<MainMenu_Button>();
        return Part.Add<MainMenu_AddMoneyPopup>(go, p =>
        {
            p.button = open; p.CloseButton = close; p.anchor = panel; p.watchAdButton = watch;
            p.PurchaseInProgressBG = bg; p.PurchaseInProgressText = text; p.MoneyScripts = packs;
            // The ad zone is the same AdZone constant declared above.
            p.adColonyAppVersion = "1.0"; p.adColonyAppID = "menu_app"; p.adColonyZones = new[] { AdZone };
        });
    }

    /// <summary>The cross-promotion window over the menu, and the menu camera it turns off while shown.</summary>
    public static MainMenu_AdWindow AddAdWindow(GameObject root)
    {
        // The camera is built separately from the ad window and handed to it as a field.
        var camera = Part.Add<Camera>(Part.New("GrannyCamera", root));
        var go = Part.New("AdWindow", root);
        var panel = Part.New("AdPanel", go);
        var link = Part.Add<UIButton>(Part.New("AdLink", panel));
        var close = Part.Add<UIButton>(Part.New("AdClose", panel));
        var never = Part.Add<UIButton>(Part.New("AdNever", panel));
        return Part.Add<MainMenu_AdWindow>(go, w =>
        {
            w.adAnchor = panel; w.linkButton = link; w.closeButton = close; w.neverShowButton = never;
            w.url = AdUrl; w.grannyCamera = camera;
        });
    }

    public static MainMenu_AboutUs AddAboutUs(GameObject root, MainMenu_Button open)
    {
        var go = Part.New("AboutUs", root);
        var picture = WorldParts.GuiTexture("AboutPicture", new Rect(330, 260, 300, 200), false, true, go).guiTexture;
        var text = WorldParts.GuiText("AboutText", new Vector2(300, 200), true, go).guiText;
        // The about text is fixed here rather than loaded.
        text.text = "Made by a small team. Thanks for playing!";
        var close = Button("AboutClose", go);
        return Part.Add<MainMenu_AboutUs>(go, a => { a.button = open; a.closeButton = close; a.Textures = new[] { picture }; a.Texts = new[] { text }; });
    }

    /// <summary>The settings popup: its checkboxes and sensitivity are named as the keys they save.</summary>
    public static SettingsMenu AddSettings(GameObject root)
    {
        var go = Part.New("Settings", root);
        Sprite("SettingsBackground", go);
        foreach (var key in new[] { MusicKey, SoundKey, InvertKey })
        {
            var box = Part.New(key, go);
            var check = Part.Add<UICheckbox>(box);
            // Music and sound default to on; only invert-look defaults to off.
            Part.Add<SettingsMenu_CheckBox>(box, c => { c.checkBox = check; c.EnabledByDefault = key != InvertKey; });
        }
        // The sensitivity object is named after its key too, and holds its plus, minus and value
        // controls.
        var sens = Part.New(SensitivityKey, go);
        var plus = Button("SensitivityPlus", sens);
        var minus = Button("SensitivityMinus", sens);
        var value = Label("SensitivityValue", sens);
        Part.Add<SettingsMenu_Sensitivity>(sens, s => { s.PlusButton = plus.gameObject; s.MinusButton = minus.gameObject; s.ValueText = value; });
        var close = Button("SettingsClose", go);
        return Part.Add<SettingsMenu>(go, s => s.CloseButtonObject = close.gameObject);
    }

    /// <summary>The swipe hint arrow of the store, tweened each time the store shows.</summary>
    public static MainMenu_Shop_Arrow AddShopArrow(GameObject store)
    {
        var go = Part.New("ShopArrow", store);
        // The arrow's iTweenEvent is named play and sits on the arrow object itself, which is also
        // its SwipeArrow.
        Part.Add<iTweenEvent>(go, e => e.tweenName = "play");
        return Part.Add<MainMenu_Shop_Arrow>(go, a => a.SwipeArrow = go);
    }

    /// <summary>The menu's granny with her idle clips.</summary>
    public static MainMenu_Animator AddAnimator(GameObject root)
    {
        var go = Part.New("Granny", root);
        var mesh = Part.New("GrannyMesh", go);
        var anim = Part.Add<Animation>(mesh);
        // Each idle clip is a blank two-second clip added under its own name.
        foreach (var clip in new[] { "idle", "idle2", "idle3" }) anim.AddClip(Part.Clip(clip, 2f), clip);
        return Part.Add<MainMenu_Animator>(go, a => a.MeshTransform = mesh.transform);
    }

    public static MainMenu_ButtonAudio AddButtonAudio(GameObject root)
    {
        var go = Part.New("ButtonAudio", root);
        Part.Add<AudioSource>(go);
        return Part.Add<MainMenu_ButtonAudio>(go);
    }

    public static Audio_MusicManager AddMusic(GameObject root, SettingsMenu_CheckBox musicCheckBox)
    {
        var go = Part.New("MenuMusic", root);
        // The music source gets a new blank clip named menu_music, 60 seconds long.
        Part.Add<AudioSource>(go, a => a.clip = new AudioClip { name = "menu_music", length = 60f });
        return Part.Add<Audio_MusicManager>(go, m => m.MusicCheckBox = musicCheckBox);
    }

    /// <summary>The SMS credit hook: kept inactive in the level; activating it (an SMS payment confirmed) credits its amount.</summary>
    public static smscredit AddSmsCredit(GameObject root)
    {
        var go = Part.New("SmsCredit", root);
        // Set inactive before the root is activated, so it stays inactive after activation and its
        // script does not wake until something activates this object.
        go.SetActive(false);
        return Part.Add<smscredit>(go);
    }
}
