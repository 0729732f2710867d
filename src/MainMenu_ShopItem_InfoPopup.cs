/*
 * Shows a popup with the selected shop item's name, description and current-tier info sprite.
 * Awake sizes MenuElements to the child count, and Start fills it with the direct children and
 * hides them. The info button opens the popup for whichever item OnSelect last set as ActiveItem.
 * Each show and hide raises onShowPopup or onHidePopup for listeners.
 */
using UnityEngine;

public class MainMenu_ShopItem_InfoPopup : MonoBehaviour, IPopupable
{
	public static MainMenu_ShopItem_InfoPopup Instance;

    public MainMenu_Button           InfoButton;
    public GameObject[]              MenuElements;
    public MainMenu_ShopItem_Sprite[] itemSprites;
    public UILabel                   ItemName;
    public UILabel                   ItemDescription;
    public MainMenu_Button           CloseButton;
   
    private bool                     screenActive = false;
	
    public event EventHandler         onShowPopup;
    public event EventHandler         onHidePopup;

    public MainMenu_ShopItem         ActiveItem {get;set;}
    public bool ScreenActive { get{return screenActive;} set{ screenActive = value; }}

	private void Awake()
	{
        Instance = this;

        // This replaces any inspector value with an array of the direct child count, and Start
        // fills the slots.
        MenuElements = new GameObject[transform.childCount];

        InfoButton.onClick += OnShowInfo;
        CloseButton.onClick += DisableScreen;
        
        // The default GetComponentsInChildren skips inactive objects, so it runs in Awake before
        // Start hides the children.
        itemSprites = GetComponentsInChildren<MainMenu_ShopItem_Sprite>();

	}

	private void OnDestroy()
	{
        InfoButton.onClick -= OnShowInfo;
        CloseButton.onClick -= DisableScreen;
	}



	private void Start()
	{
        for (int i = 0; i < MenuElements.Length; i++)
        {
            MenuElements[i] = transform.GetChild(i).gameObject;
        }

        // The popup starts hidden, which also raises onHidePopup once.
        DisableScreen();
	}


	public void EnableScreen()
	{
        foreach (var item in MenuElements)
        {
            item.SetActive(true);
        }

        OnShowPopup();

        screenActive = true;
    }


	private void DisableScreen()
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

    public void OnShowInfo()
    {
        foreach (var sprite in itemSprites)
        {
            sprite.sprite.enabled = false;
        }

        // ActiveItem must be set and its UpgradeLevel must lie within UpgradeLevels. Only that
        // tier's info sprite is re-enabled after all of them are hidden.
        ActiveItem.UpgradeLevels[ActiveItem.UpgradeLevel].infoTexture.enabled = true;

        ItemName.text = ActiveItem.ItemInfoName;
        ItemDescription.text = ActiveItem.ItemInfoDescription;

        EnableScreen();
    }
}
