/*
 * Runs the upgrade popup for the shop item in ActiveItem. EnableScreen fills one row per
 * purchasable tier and gives each row one of three looks: already bought, buyable now or locked.
 * It hooks OnUpgrade only to the row for the next tier. OnUpgrade charges the score and advances
 * the item's level, then redraws the rows, adds the new tier's stats, refreshes the stats bars and
 * saves the item. The arrays of rows, checks, price tags and price texts are parallel and indexed
 * by row.
 */
using UnityEngine;

public class MainMenu_UpgradePopup : MonoBehaviour, IPopupable 
{
    public static MainMenu_UpgradePopup Instance;

    public MainMenu_ShopItem_Sprite[] upgradeTextures;
    /// <summary>
    /// Row i buys tier i+1 of the item's UpgradeLevels, because tier 0 is the base.
    /// </summary>
    public UpgradeButton[]   upgradeButtons;
    public UISprite[]        upgradeIcons;
    public UISprite[]        checks;
    public UISprite[]        priceTags;
    public UILabel[]         priceText;
    public UILabel[]         descriptionText;
    public MainMenu_Button   closeButton;

    public GameObject[]      menuElements;

    public AudioClip         enoughCash;
    public AudioClip         notEnoughCash;

    private bool             _screenActive = false;

    public event EventHandler onShowPopup;
    public event EventHandler onHidePopup;

    public MainMenu_ShopItem ActiveItem { get; set; }
    public bool ScreenActive { get { return _screenActive; } set{ _screenActive = value; } }

	private void Awake()
	{
        Instance = this;
        closeButton.onClick += DisableScreen;
        // Only child sprites on active objects are found, so this runs before Start hides the
        // popup.
        upgradeTextures = GetComponentsInChildren<MainMenu_ShopItem_Sprite>();
	}

	private void OnDestroy()
	{
        closeButton.onClick -= DisableScreen;
	}

    private void Start()
    {
        foreach (var item in upgradeButtons)
        {
            // Every row starts locked until an item is shown.
            EnableButton(item, item.buttonLocked); 
        }

        DisableScreen();
    }


    /// <summary>
    /// ActiveItem must be set before this call, because each step below reads it.
    /// </summary>
    public void EnableScreen()
    {
        foreach (var item in upgradeTextures)
        {
            if(item.sprite==null){
                Debug.Log("failed to disabling sprite: "+ item.name);
            }
            item.sprite.enabled = false;
        }
        
        for (int i = 0; i < upgradeIcons.Length; i++)
        {
            upgradeIcons[i].enabled = false;

            // An icon shows only if the item's upgradeIcons list holds that exact sprite.
            if (ActiveItem.upgradeIcons.Contains(upgradeIcons[i]))
            {
                upgradeIcons[i].enabled = true;
            }
        }

        // Tier i's price and description go into row i-1. For example, an item with four tiers
        // fills rows 0 to 2.
        for (int i = 1; i < ActiveItem.UpgradeLevels.Length; i++)
        {
            priceText[i-1].text = ActiveItem.UpgradeLevels[i].Price.ToString();
            descriptionText[i - 1].text = ActiveItem.UpgradeLevels[i].UpgradeDescription;
        }

        foreach (var check in checks)
        {
            check.enabled = false;
        }

        // For example, with UpgradeLevel 1 and three rows, row 0 shows as bought with its check,
        // and row 1 is the upgrade button. Row 2 stays locked with its price shown. At a level
        // equal to the row count, every row shows as bought.
        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            if (i < ActiveItem.UpgradeLevel)
            {
                EnableButton(upgradeButtons[i], upgradeButtons[i].buttonEquiped);
                checks[i].enabled = true;
                priceTags[i].enabled = false;
                priceText[i].enabled = false;
            }
            else if(i == ActiveItem.UpgradeLevel)
            {
                EnableButton(upgradeButtons[i], upgradeButtons[i].buttonUpgrade);
                // Row i's cost is tier i+1's price. The button is disabled rather than hidden when
                // the score falls short.
                if (MainMenu_Manager.Instance.TotalScore < ActiveItem.UpgradeLevels[i+1].Price)
                {
                    upgradeButtons[i].button.SetEnabled(false);
                }
                else
                {
                    upgradeButtons[i].button.SetEnabled(true);
                }
                // Only the current row carries the OnUpgrade handler. DisableScreen and OnUpgrade
                // remove it from that same row.
                upgradeButtons[i].button.onClick += OnUpgrade;
                
                priceTags[i].enabled = true;
                priceText[i].enabled = true;
            }
            else
            {
                EnableButton(upgradeButtons[i], upgradeButtons[i].buttonLocked);

                priceTags[i].enabled = true;
                priceText[i].enabled = true;
            }
        }

        ActiveItem.SetUpgradeLevelTexture(ActiveItem.UpgradeLevel);

        foreach (var item in menuElements)
        {
            item.SetActive(true);
        }

        OnShowPopup();
        _screenActive = true;
    }


    /// <summary>
    /// This removes the handler from the current row and locks all rows. When no item is set yet,
    /// as on Start, the loop is skipped.
    /// </summary>
    private void DisableScreen()
    {
        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            if (ActiveItem == null)
            {
                break;
            }
            if (i == ActiveItem.UpgradeLevel)
            {
                upgradeButtons[i].button.onClick -= OnUpgrade;
            }
            
            EnableButton(upgradeButtons[i], upgradeButtons[i].buttonLocked);
        }

        foreach (var item in menuElements)
        {
            item.SetActive(false);
        }

        OnHidePopup();

        _screenActive = false;
    }


    private void OnShowPopup()
    {
        if (onShowPopup != null)
        {
            onShowPopup();
        }
    }


    private void OnHidePopup()
    {
        if (onHidePopup != null)
        {
            onHidePopup();
        }
    }

    public void OnUpgrade()
    {
        // For example, a score of 1000 against a next-tier price of 1500 opens the add-money popup
        // and changes nothing else.
        if (MainMenu_Manager.Instance.TotalScore < ActiveItem.UpgradeLevels[ActiveItem.UpgradeLevel+1].Price)
        {
            MainMenu_AddMoneyPopup.Instance.EnableScreen();
            return;
        }

        MainMenu_Manager.Instance.ChangeTotalScore(-ActiveItem.UpgradeLevels[ActiveItem.UpgradeLevel+1].Price);
        PlayerPrefs.SetInt("total_score", MainMenu_Manager.Instance.TotalScore);
        PlayerPrefs.Save();

        // The handler must come off before UpgradeLevel moves, because the row index is taken from
        // it.
        upgradeButtons[ActiveItem.UpgradeLevel].button.onClick -= OnUpgrade;

        ActiveItem.UpgradeLevel++;
        ActiveItem.SetUpgradeLevelTexture(ActiveItem.UpgradeLevel);

        // The rows are relaid with the same rules as EnableScreen, except that the price tags of
        // the current and locked rows are left as they were.
        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            if (i < ActiveItem.UpgradeLevel)
            {
                EnableButton(upgradeButtons[i], upgradeButtons[i].buttonEquiped);
                checks[i].enabled = true;
                priceTags[i].enabled = false;
                priceText[i].enabled = false;
            }
            else if (i == ActiveItem.UpgradeLevel)
            {
                EnableButton(upgradeButtons[i], upgradeButtons[i].buttonUpgrade);
                if (MainMenu_Manager.Instance.TotalScore < ActiveItem.UpgradeLevels[i+1].Price)
                {
                    upgradeButtons[i].button.SetEnabled(false);
                }
                else
                {
                    upgradeButtons[i].button.SetEnabled(true);
                }
                upgradeButtons[i].button.onClick += OnUpgrade;
            }
            else
            {
                EnableButton(upgradeButtons[i], upgradeButtons[i].buttonLocked);
            }
        }

        for (int j = 0; j < ActiveItem.StatsValues.Length; j++)
        {
            // The tier just reached is added onto each stat. For example, stats {0.2, 0.5} plus
            // UpgradedStats {0.1, 0} give {0.3, 0.5}. UpgradedStats needs at least as many entries
            // as StatsValues.
            ActiveItem.StatsValues[j] += ActiveItem.UpgradeLevels[ActiveItem.UpgradeLevel].UpgradedStats[j];
        }

        MainMenu_WeaponStats.Instance.SetStatBars(ActiveItem);

        foreach (var item in menuElements)
        {
            item.SetActive(true);
        }

        if (!DeleteStatsYOLO.WillClearStats)
        {
            MainMenu_EquipmentManager.Instance.SaveItemStatus(ActiveItem);
        }
    }

    /// <summary>
    /// Turns on only the entry equal to sprite and turns the rest off. A null or absent sprite
    /// turns all of them off.
    /// </summary>
    public void EnableSprite(UISprite[] collection, UISprite sprite)
    {
        foreach (var item in collection)
        {
            if (item == sprite)
            {
                item.enabled = true;
            }
            else
            {
                item.enabled = false;
            }
        }
    }

    /// <summary>
    /// Shows the one look that matches sprite among the row's own three references. Only the
    /// upgrade look leaves the click button enabled. A sprite matching none of the three changes
    /// nothing.
    /// </summary>
    private void EnableButton(UpgradeButton button, UIButton sprite)
    {
        if (button.buttonEquiped == sprite)
        {
            button.buttonEquiped.gameObject.SetActive(true);
            button.buttonLocked.gameObject.SetActive(false);
            button.buttonUpgrade.gameObject.SetActive(false);
            button.button.SetEnabled(false);
        }
        else if (button.buttonLocked == sprite)
        {
            button.buttonEquiped.gameObject.SetActive(false);
            button.buttonLocked.gameObject.SetActive(true);
            button.buttonUpgrade.gameObject.SetActive(false);
            button.button.SetEnabled(false);
        }
        else if (button.buttonUpgrade == sprite)
        {
            button.buttonEquiped.gameObject.SetActive(false);
            button.buttonLocked.gameObject.SetActive(false);
            button.buttonUpgrade.gameObject.SetActive(true);
            button.button.SetEnabled(true);
        }
    }

    /// <summary>
    /// Holds one popup row: three alternative looks plus the click button whose enabled state
    /// EnableButton sets.
    /// </summary>
    [System.Serializable]
    public class UpgradeButton
    {
        public UIButton buttonEquiped;
        public UIButton buttonUpgrade;
        public UIButton buttonLocked;

        public MainMenu_Button button;
    }
}
