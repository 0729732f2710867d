/*
 * Drives one store item card through buying, equipping and upgrading, and keeps its buttons in
 * step with State. Awake hooks the card's buttons: buy spends score, equip hands the item to the
 * equipment manager, and upgrade opens the upgrade popup for this item. Selecting a card makes it
 * the ActiveItem of the info popup and the stats panel. While the store screen is shown, Update
 * lays out the buttons once and reselects the active weapon slot. Item status is saved through the
 * equipment manager after buying and on quit.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu_ShopItem : MonoBehaviour
{
    /// <summary>
    /// OnBuy moves an item from Buy to Equip, and SetButtons decides which buttons each state
    /// shows.
    /// </summary>
    public enum ItemState
    {
        Buy,
        Equip,
        Equiped
    }

    public enum ItemType
    {
        Weapon,
        Armor,
        Item,
        Revive
    }

    public ItemType Type = ItemType.Weapon;
    public ItemState State = ItemState.Buy;

    public UISprite          SelectedBackgroundLight;
    public MainMenu_Button   BuyButton;
    public MainMenu_Button   UpgradeButton;
    public MainMenu_Button   EquipButton;
    public MainMenu_Button   EquipedButton;

    public UISprite          PriceLabel;
    public UILabel           PriceText;
    public int               Price;

    public AudioClip         EnoughCash;
    public AudioClip         NotEnoughCash;

    public string            ItemInfoName;
    public string            ItemInfoDescription;
    public GameObject        ItemPrefab;

    /// <summary>
    /// Holds one value per stat bar. The upgrade popup adds each new tier's UpgradedStats onto
    /// these in place.
    /// </summary>
    public float[]           StatsValues;
    public MainMenu_ItemUpgradeLevel[] UpgradeLevels;
    /// <summary>
    /// The upgrade popup shows only those of its icons that appear in this list, compared by
    /// reference.
    /// </summary>
    public List<UISprite> upgradeIcons;
    /// <summary>
    /// Marks the item that equips itself on disable when nothing has been saved yet for its slot.
    /// </summary>
    public bool EquipedByDefault = false;


    private UISprite         gui;
    /// <summary>
    /// Tracks whether SetButtons has already run for the current store visit. Update clears it when
    /// the store is left or a popup is open.
    /// </summary>
    private bool             buttonsSet = false;




    /// <summary>
    /// Indexes UpgradeLevels for the current tier, with 0 as the base tier. The upgrade popup's row
    /// i buys tier i+1.
    /// </summary>
    public int UpgradeLevel {get;set;}
    public UISprite Gui {get{return gui;}set{gui = value;}}

    private void Awake()
    {
        gui = GetComponent<UISprite>();
        if (UpgradeButton != null)
        {
            UpgradeButton.onClick += OnUpgrade;
        }

        if (BuyButton != null)
        {
            BuyButton.onClick += OnBuy;
        }

        if (EquipButton != null)
        {
            EquipButton.onClick += OnEquip;
        }

        // OnDeselect needs SelectedBackgroundLight to be assigned, because it is used this early.
        OnDeselect();

        UpgradeLevel = 0;
    }

    private void Start()
    {
        PriceText.text = string.Format("{0:n0}", Price);

        // Only weapons show the tier sprites here. For level 0, tier 0's selection, popup and info
        // sprites are on and every other tier's are off.
        if (Type == ItemType.Weapon)
        {
            SetUpgradeLevelTexture(UpgradeLevel);
        }

        buttonsSet = false;
    }

    /// <summary>
    /// Only Weapon and Armor items are checked. A default item equips itself when no
    /// "weapon_slot_0_weapon" or "armor_slot_armor" key is saved.
    /// </summary>
    private void OnDisable()
    {
        if (EquipedByDefault)
        {
            if ((Type == ItemType.Weapon && !PlayerPrefs.HasKey("weapon_slot_0_weapon")) || (Type == ItemType.Armor && !PlayerPrefs.HasKey("armor_slot_armor")))
            {
                OnEquip();
            }
        }
    }

	private void OnDestroy()
	{
        if (UpgradeButton != null)
        {
            UpgradeButton.onClick -= OnUpgrade;
        }

        if (BuyButton != null)
        {
            BuyButton.onClick -= OnBuy;
        }

        if (EquipButton != null)
        {
            EquipButton.onClick -= OnEquip;
        }
	}

    /// <summary>
    /// Saves this item's status on quit, except when DeleteStatsYOLO.WillClearStats is set.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (!DeleteStatsYOLO.WillClearStats)
        {
            MainMenu_EquipmentManager.Instance.SaveItemStatus(this);
        }
    }

    private void Update()
    {
        if (MainMenu_Manager.Instance.ActiveState == MainMenu_Manager.MenuState.Store)
        {
            // Waits until the active screen reports ScreenActive, so the buttons are laid out
            // after the store elements are shown. MainMenu_WeaponSlot.ActiveSlot must be set by
            // then.
            if (!buttonsSet && MainMenu_Manager.Instance.ActiveScreen.ScreenActive)
            {
                SetButtons();
                MainMenu_WeaponSlot.ActiveSlot.OnSelect();
            }
        }
        else
        {
            buttonsSet = false;
            return;
        }

        // While either popup is open the flag is cleared every frame, so SetButtons and the slot's
        // OnSelect run again on each frame until both popups close.
        if (MainMenu_ShopItem_InfoPopup.Instance.ScreenActive || MainMenu_UpgradePopup.Instance.ScreenActive)
        {
            buttonsSet = false;
        }
    }

    /// <summary>
    /// With enough score, it deducts Price and saves the new total at once. For example, 5000 with
    /// a price of 3000 leaves 2000 in "total_score". With too little score nothing happens.
    /// </summary>
    private void OnBuy()
    {
        if (MainMenu_Manager.Instance.TotalScore >= Price)
        {
            MainMenu_Manager.Instance.ChangeTotalScore(-Price);
            PlayerPrefs.SetInt("total_score", MainMenu_Manager.Instance.TotalScore);
            PlayerPrefs.Save();
            State = ItemState.Equip;
            SetButtons();

            if (!DeleteStatsYOLO.WillClearStats)
            {
                MainMenu_EquipmentManager.Instance.SaveItemStatus(this);
            }
        }
    }

    private void OnUpgrade()
    {
        // Both ActiveItem and the stats panel must point at this item before EnableScreen, because
        // the popup reads ActiveItem to fill its rows.
        MainMenu_UpgradePopup.Instance.ActiveItem = this;

        MainMenu_WeaponStats.Instance.SelectItem(this);

        MainMenu_UpgradePopup.Instance.EnableScreen();
    }

    private void OnEquip()
    {
        MainMenu_EquipmentManager.Instance.EquipItem(this, Type);
    }

    private void OnClick()
    {
        // Receives the click message sent to this object and treats it as a selection.
        OnSelect();
    }

    public void OnSelect()
    {
        // The audio property gives the AudioSource on this object, and the check skips playback
        // when there is none.
        if (audio)
        {
            audio.Play();
        }

        // Turns off the previous item's highlight first, so only one card stays lit.
        if (MainMenu_ShopItem_InfoPopup.Instance.ActiveItem != null)
        {
            MainMenu_ShopItem_InfoPopup.Instance.ActiveItem.OnDeselect();
        }

        MainMenu_ShopItem_InfoPopup.Instance.ActiveItem = this;
        MainMenu_WeaponStats.Instance.SelectItem(this);

        SelectedBackgroundLight.enabled = true;
    }

    public void OnDeselect()
    {
        SelectedBackgroundLight.enabled = false;
    }

    /// <summary>
    /// The three blocks cover the three states. BuyButton, PriceLabel and PriceText must be
    /// assigned, while the upgrade, equip and equipped buttons are null-checked. Buy shows the
    /// price and buy button, Equip shows upgrade and equip, and Equiped shows upgrade and the
    /// equipped marker.
    /// </summary>
    public void SetButtons()
    {
        if (State == ItemState.Buy)
        {
            PriceLabel.enabled = true;
            PriceText.enabled = true;

            BuyButton.gameObject.SetActive(true);

            if (UpgradeButton)
                UpgradeButton.gameObject.SetActive(false);

            if (EquipButton)
                EquipButton.gameObject.SetActive(false);

            if (EquipedButton)
                EquipedButton.gameObject.SetActive(false);
        }
        
        if (State == ItemState.Equip)
        {
            PriceLabel.enabled = false;
            PriceText.enabled = false;

            BuyButton.gameObject.SetActive(false);
            
            if (UpgradeButton)
                UpgradeButton.gameObject.SetActive(true);

            if (EquipButton)
                EquipButton.gameObject.SetActive(true);

            if (EquipedButton)
                EquipedButton.gameObject.SetActive(false);
        }

        if (State == ItemState.Equiped)
        {
            PriceLabel.enabled = false;
            PriceText.enabled = false;

            BuyButton.gameObject.SetActive(false);

            if (UpgradeButton)
                UpgradeButton.gameObject.SetActive(true);

            if (EquipButton)
                EquipButton.gameObject.SetActive(false);

            if (EquipedButton)
                EquipedButton.gameObject.SetActive(true);
        }

        buttonsSet = true;
    }

    /// <summary>
    /// Lights only the tier equal to level and turns off the others. For example, level 1 with
    /// three tiers enables index 1 and disables 0 and 2. A level outside the array turns every tier
    /// off.
    /// </summary>
    public void SetUpgradeLevelTexture(int level)
    {
        for (int i = 0; i < UpgradeLevels.Length; i++)
        {
            if (i != level)
            {
                UpgradeLevels[i].DisableTextures();
            }
            else
            {
                UpgradeLevels[i].EnableTextures();
            }
        }
    }
}
