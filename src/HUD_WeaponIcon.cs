/*
 * Animates a weapon switch in two stages. SwitchOffWeapon plays the group 0 position tweens on
 * iconParent and tells each to call SwitchOnWeapon when it finishes. SwitchOnWeapon hides every
 * icon sprite and plays the group 1 tweens. The Icon property holds a WeaponHUDInfo for other
 * code.
 */
using UnityEngine;

public class HUD_WeaponIcon : MonoBehaviour
{
    public static HUD_WeaponIcon Instance;
    public UISprite[] weaponIcons;
    public GameObject iconParent;
    private WeaponHUDInfo gui;
    private TweenPosition[] _posTweens;

    public WeaponHUDInfo Icon
    {
        get
        {
            return gui;
        }
        set
        {
            gui = value;
        }
    }

    void Awake()
    {
        Instance = this;
        // GetComponents reads only iconParent itself, while the sprites below also come from its
        // children.
        _posTweens = iconParent.GetComponents<TweenPosition>();
        // Replaces any icons assigned in the Inspector.
        weaponIcons = iconParent.GetComponentsInChildren<UISprite>();
    }

    public void SwitchOffWeapon()
    {
        foreach (TweenPosition tween in _posTweens)
        {
            if (tween.tweenGroup == 0)
            {
                tween.Reset();
                tween.Play(true);
                // The callback is named by a string, so renaming SwitchOnWeapon breaks the chain
                // without a compile error.
                tween.callWhenFinished = "SwitchOnWeapon";
            }
        }
    }

    public void SwitchOnWeapon()
    {
        foreach (UISprite icon in weaponIcons)
        {
            // Every icon is switched off here, and this method turns none of them back on.
            icon.enabled = false;
        }

        foreach (TweenPosition tween in _posTweens)
        {
            if (tween.tweenGroup == 1)
            {
                tween.Reset();
                tween.Play(true);
            }
        }
    }

}
