using UnityEngine;

/// <summary>
/// Keeps what the player owns and wears. It writes the keys that the level reads:
/// "weapon_slot_N_weapon" and "armor_slot_armor" (prefab names), "PREFAB_upgrade_level" and
/// "revive_equiped". When the menu starts it loads the bought items, their upgrade levels and the
/// unlocked slots.
/// </summary>
public class MainMenu_EquipmentManager : MonoBehaviour
{
    public static MainMenu_EquipmentManager Instance;

    /// <summary>
    /// The menu's weapon slots; the index is the slot's SlotID in the level.
    /// </summary>
    public MainMenu_WeaponSlot[] WeaponSlots;
    public MainMenu_ShopItem[] ShopItems;


    #region MonoBehaviour Methods
    /// <summary>
    /// The slots and the item states are loaded here, before any item can equip itself in its
    /// OnDisable. Slot 0 is always unlocked and is the active slot at start.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        for (int i = 0; i < WeaponSlots.Length; i++)
        {
            if (i == 0 || PlayerPrefs.GetInt(SlotKey(i) + "_unlocked") == 1)
            {
                WeaponSlots[i].OnUnlock();
            }
        }
        if (WeaponSlots.Length > 0) { MainMenu_WeaponSlot.ActiveSlot = WeaponSlots[0]; }

        foreach (MainMenu_ShopItem item in ShopItems)
        {
            if (PlayerPrefs.HasKey(ItemKey(item) + "_item_state"))
            {
                item.State = (MainMenu_ShopItem.ItemState)PlayerPrefs.GetInt(ItemKey(item) + "_item_state");
            }
        }
        UpdateItemStates();
    }

    /// <summary>
    /// Upgrade levels are loaded after MainMenu_ShopItem.Awake, which sets them to 0.
    /// </summary>
    private void Start()
    {
        foreach (MainMenu_ShopItem item in ShopItems)
        {
            if (item.ItemPrefab != null)
            {
                item.UpgradeLevel = PlayerPrefs.GetInt(item.ItemPrefab.name + "_upgrade_level");
                // The bought levels raise the stats again, as the upgrade popup raised them.
                for (int level = 1; level <= item.UpgradeLevel && level < item.UpgradeLevels.Length; level++)
                {
                    for (int j = 0; j < item.StatsValues.Length; j++) { item.StatsValues[j] += item.UpgradeLevels[level].UpgradedStats[j]; }
                }
                if (item.Type == MainMenu_ShopItem.ItemType.Weapon)
                {
                    item.SetUpgradeLevelTexture(item.UpgradeLevel);
                }
            }
        }

        // Each slot shows the icon of the weapon saved in it.
        for (int i = 0; i < WeaponSlots.Length; i++)
        {
            WeaponSlots[i].SetIcon(null);
            foreach (MainMenu_ShopItem item in ShopItems)
            {
                if (item.Type == MainMenu_ShopItem.ItemType.Weapon && item.ItemPrefab != null && item.ItemPrefab.name == PlayerPrefs.GetString(SlotKey(i) + "_weapon"))
                {
                    WeaponSlots[i].SetIcon(item.Gui);
                }
            }
        }
    }
    #endregion


    public void SaveItemStatus(MainMenu_ShopItem item)
    {
        PlayerPrefs.SetInt(ItemKey(item) + "_item_state", (int)item.State);
        if (item.ItemPrefab != null)
        {
            PlayerPrefs.SetInt(item.ItemPrefab.name + "_upgrade_level", item.UpgradeLevel);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A weapon goes into the active slot, an armor replaces the worn one, a revive is kept for
    /// the level. The items that this takes off go back to Equip.
    /// </summary>
    public void EquipItem(MainMenu_ShopItem item, MainMenu_ShopItem.ItemType type)
    {
        switch (type)
        {
            case MainMenu_ShopItem.ItemType.Weapon:
                int slot = System.Array.IndexOf(WeaponSlots, MainMenu_WeaponSlot.ActiveSlot);
                PlayerPrefs.SetString(SlotKey(slot) + "_weapon", item.ItemPrefab.name);
                MainMenu_WeaponSlot.ActiveSlot.SetIcon(item.Gui);
                break;

            case MainMenu_ShopItem.ItemType.Armor:
                PlayerPrefs.SetString("armor_slot_armor", item.ItemPrefab.name);
                break;

            case MainMenu_ShopItem.ItemType.Revive:
                PlayerPrefs.SetInt("revive_equiped", 1);
                break;
        }

        item.State = MainMenu_ShopItem.ItemState.Equiped;
        UpdateItemStates();

        // Only the states are written here: an item can equip itself before Start has loaded the
        // upgrade levels.
        foreach (MainMenu_ShopItem shopItem in ShopItems)
        {
            shopItem.SetButtons();
            PlayerPrefs.SetInt(ItemKey(shopItem) + "_item_state", (int)shopItem.State);
        }
        PlayerPrefs.Save();
    }

    public void DeselectWeaponSlots()
    {
        foreach (MainMenu_WeaponSlot slot in WeaponSlots)
        {
            slot.SelectedTexture.enabled = false;
        }
    }

    public void SaveWeaponSlotStatus()
    {
        for (int i = 0; i < WeaponSlots.Length; i++)
        {
            PlayerPrefs.SetInt(SlotKey(i) + "_unlocked", WeaponSlots[i].Unlocked ? 1 : 0);
        }
        PlayerPrefs.Save();
    }


    /// <summary>
    /// A bought weapon or armor is Equiped while a slot holds its prefab, and Equip otherwise.
    /// </summary>
    private void UpdateItemStates()
    {
        foreach (MainMenu_ShopItem item in ShopItems)
        {
            if (item.State == MainMenu_ShopItem.ItemState.Buy || item.ItemPrefab == null)
                continue;

            bool equiped = false;
            if (item.Type == MainMenu_ShopItem.ItemType.Weapon)
            {
                for (int i = 0; i < WeaponSlots.Length; i++)
                {
                    if (PlayerPrefs.GetString(SlotKey(i) + "_weapon") == item.ItemPrefab.name) { equiped = true; }
                }
            }
            else if (item.Type == MainMenu_ShopItem.ItemType.Armor)
            {
                equiped = PlayerPrefs.GetString("armor_slot_armor") == item.ItemPrefab.name;
            }
            else
            {
                continue;
            }

            item.State = equiped ? MainMenu_ShopItem.ItemState.Equiped : MainMenu_ShopItem.ItemState.Equip;
        }
    }

    private string SlotKey(int slot)
    {
        return "weapon_slot_" + slot.ToString();
    }

    private string ItemKey(MainMenu_ShopItem item)
    {
        return item.ItemPrefab != null ? item.ItemPrefab.name : item.name;
    }
}
