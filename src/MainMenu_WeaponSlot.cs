/*
 * Represents one weapon slot in the store. Clicking a locked slot opens the slot buy popup.
 * Clicking an unlocked one asks the equipment manager to deselect all slots, then highlights this
 * slot and stores it in the static ActiveSlot, which shop items reselect when the store buttons
 * are laid out. SetIcon shows the child icon whose sprite name matches the given sprite.
 */
using UnityEngine;

public class MainMenu_WeaponSlot : MonoBehaviour
{
    public static MainMenu_WeaponSlot ActiveSlot;

    public UISprite SelectedTexture;
    public MainMenu_ShopItem_Sprite[] WeaponIcons;
    public UISprite BuyTexture;

    private bool unlocked = false;
    private MainMenu_Button slotButton;

    public int Price = 4000;

    public bool Unlocked
    {
        get
        {
            return unlocked;
        }

        set
        {
            unlocked = value;
        }
    }

    private void Awake()
    {
        slotButton = GetComponent<MainMenu_Button>();
        slotButton.onClick += OnSelect;
        WeaponIcons = GetComponentsInChildren<MainMenu_ShopItem_Sprite>();
        
        foreach (var item in WeaponIcons)
        {
            // This turns off the helper components themselves, while SetIcon is what shows or
            // hides their UISprites.
            item.enabled = false;
        }
    }

    private void OnDestroy()
    {
        slotButton.onClick -= OnSelect;
    }

    public void OnSelect()
    {
        if (!Unlocked)
        {
            // A locked slot stops here, so ActiveSlot keeps pointing at the previous slot.
            MainMenu_WeaponSlot_BuyPopup.Instance.OnShowInfo(this);
            return;
        }

        MainMenu_EquipmentManager.Instance.DeselectWeaponSlots();

        SelectedTexture.enabled = true;
        ActiveSlot = this;
    }

    /// <summary>
    /// Matches by spriteName rather than by reference, and a null sprite hides every icon.
    /// </summary>
    public void SetIcon(UISprite sprite)
    {
        foreach (var item in WeaponIcons)
        {
            if (sprite == null)
            {
                item.sprite.enabled = false;
            }
            else if (item.sprite.spriteName == sprite.spriteName)
            {
                item.sprite.enabled = true;
            }
            else
            {
                item.sprite.enabled = false;
            }
        }
    }

    /// <summary>
    /// Marks the slot as unlocked and hides its buy overlay when one is assigned.
    /// </summary>
    public void OnUnlock()
    {
        Unlocked = true;
        if (BuyTexture)
        {
            BuyTexture.enabled = false;
        }
    }
}
