/*
 * Raises the static onClosePauseMenu event when its own PauseMenu_Button is clicked, and once in
 * Start. Listeners react by scheduling menu elements to deactivate, reactivating popup-hidden
 * anchors, and showing the open button again with Play state at timeScale 1. Instance lets other
 * scripts close the menu from code.
 */
using UnityEngine;

public class PauseMenu_CloseButton : MonoBehaviour
{
    public static PauseMenu_CloseButton Instance;
    public static event EventHandler onClosePauseMenu;

    private PauseMenu_Button _button;
    private bool debug_MouseEnabled = false;

    void Awake()
    {
        Instance = this;
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            debug_MouseEnabled = true;
        }
        else
        {
            debug_MouseEnabled = false;
        }
        _button = GetComponent<PauseMenu_Button>();
    }

    void Start()
    {
        _button.onClick += OnClosePauseMenu;
        // Puts every listener already subscribed into the closed state. Listeners that subscribe
        // in their own Start receive this only if their Start runs first.
        OnClosePauseMenu();
    }

    void OnDestroy()
    {
        _button.onClick -= OnClosePauseMenu;
    }

    /// <summary>
    /// Public so code such as PauseMenu_MainMenu can close the menu directly.
    /// </summary>
    public void OnClosePauseMenu()
    {
        if (onClosePauseMenu != null)
        {
            onClosePauseMenu();
        }
    }    
}
