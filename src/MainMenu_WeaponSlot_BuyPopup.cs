/*
 * Offers to unlock a locked weapon slot. A slot's OnSelect passes itself to OnShowInfo, which
 * stores it in Slot and shows the popup with the inspector's name and description text. The buy
 * button charges Slot.Price, unlocks the slot, hides the popup and saves the slot status through
 * the equipment manager. Showing and hiding raise onShowPopup and onHidePopup.
 */
using UnityEngine;

public class MainMenu_WeaponSlot_BuyPopup : MonoBehaviour, IPopupable
{
	public static MainMenu_WeaponSlot_BuyPopup Instance;

    public MainMenu_Button           BuyButton;
    public GameObject[]              MenuElements;
    public UILabel                   descriptionLabel;
    public string descriptionText;
    public UILabel                   nameLabel;
    public string nameText;
    public MainMenu_Button           CloseButton;
   
    private MainMenu_ShopItem_Sprite[]   _infoItemSprites;
    private bool                     screenActive = false;
	
    public event EventHandler         onShowPopup;
    public event EventHandler         onHidePopup;

    public MainMenu_ShopItem         ActiveItem  { get; set; }
    public bool                      ScreenActive{ get{ return screenActive; } set{ screenActive = value; } }

    public MainMenu_WeaponSlot Slot { get; set; }

	private void Awake()
	{
        Instance = this;

        BuyButton.onClick += OnBuySlot;
        CloseButton.onClick += DisableScreen;
        // These are gathered in Awake because the default lookup skips objects that Start is about
        // to hide.
        _infoItemSprites = GetComponentsInChildren<MainMenu_ShopItem_Sprite>();
	}

	private void OnDestroy()
	{
        BuyButton.onClick -= OnBuySlot;
        CloseButton.onClick -= DisableScreen;
	}



	private void Start()
	{
        DisableScreen();
	}


	public void EnableScreen()
	{
        // Every info sprite is hidden, so this popup shows only its text labels.
        foreach (var sprite in _infoItemSprites)
        {
            sprite.sprite.enabled = false;
        }
        foreach (var item in MenuElements)
        {
            item.SetActive(true);
        }

        descriptionLabel.text   = descriptionText;
        nameLabel.text          = nameText;

        OnShowPopup();

        screenActive            = true;
    }


    public void DisableScreen()
	{
        foreach (var item in MenuElements)
        {
            item.SetActive(false);
        }

        OnHidePopup();
        
        screenActive = false;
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

    public void OnShowInfo(MainMenu_WeaponSlot slot)
    {
        Slot = slot;
        
        EnableScreen();
    }

    /// <summary>
    /// Slot must be set first by OnShowInfo. For example, a score of 5000 and a price of 4000 leave
    /// 1000. With too little score, nothing happens and the popup stays open.
    /// </summary>
    public void OnBuySlot()
    {
        if (MainMenu_Manager.Instance.TotalScore >= Slot.Price)
        {
            MainMenu_Manager.Instance.ChangeTotalScore(-Slot.Price);
            PlayerPrefs.SetInt("total_score", MainMenu_Manager.Instance.TotalScore);

            Slot.OnUnlock();
            DisableScreen();

            MainMenu_EquipmentManager.Instance.SaveWeaponSlotStatus();
        }
    }
}
