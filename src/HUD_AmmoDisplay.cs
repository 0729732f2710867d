using UnityEngine;

/// <summary>
/// Shows the active weapon's ammo; the weapons call SetAmmoText when they fire, switch or pick up
/// ammo.
/// </summary>
public class HUD_AmmoDisplay : MonoBehaviour
{
    public static HUD_AmmoDisplay Instance;
    public UILabel gui;

    void Awake()
    {
        Instance = this;
        if (!gui)
            gui = GetComponent<UILabel>();
    }

    public void SetAmmoText(int ammo)
    {
        gui.text = ammo.ToString();
    }
}
