/*
 * The pause button. Clicking it, or the application pausing during play, raises the static
 * onOpenPauseMenu. It then hides the button, sets Pause state and stops time. It also listens for
 * the close event to reactivate itself and restore Play at timeScale 1. It declares the
 * parameterless EventHandler delegate its event uses.
 */
using UnityEngine;

public class PauseMenu_OpenButton : MonoBehaviour
{
    public delegate void EventHandler();
    public static event EventHandler onOpenPauseMenu;

    public static PauseMenu_OpenButton Instance;
    private bool debug_MouseEnabled = false;

    void Awake()
    {
        Instance = this;
        // Subscribed in Awake and removed only in OnDestroy, so it still hears the close event
        // after OnOpenPauseMenu deactivates this object.
        PauseMenu_CloseButton.onClosePauseMenu += OnClose;

        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            debug_MouseEnabled = true;
        }
        else
        {
            debug_MouseEnabled = false;
        }        
    }

    void OnEnable()
    {
        // Runs when OnClose reactivates the button; the two-second check skips the sound at level
        // start. audio is the legacy AudioSource shortcut and is null when none is attached.
        if (Time.timeSinceLevelLoad > 2f && audio)
            audio.Play();
    }

    void Start()
    {

    }

    void OnDestroy()
    {
        PauseMenu_CloseButton.onClosePauseMenu -= OnClose;
    }

    void OnApplicationPause(bool pause)
    {
        // The pause flag is ignored, so this runs on both pause and resume; it only opens the menu
        // while the state is Play.
        if (PlayerManager.State == GameState.Play)
        {
            OnOpenPauseMenu();
        }
    }

    void OnClick()
    {
        OnOpenPauseMenu();
    }
    
    void OnOpenPauseMenu()
    {
        // Listeners run before this button is deactivated and time is stopped.
        if (onOpenPauseMenu != null)
        {
            onOpenPauseMenu();
        }
        // Deactivating itself does not end this call, so the state and timeScale lines still run.
        gameObject.SetActive(false);
        PlayerManager.State = GameState.Pause;
        Time.timeScale = 0f;
    }

    void OnClose()
    {
        gameObject.SetActive(true);
        PlayerManager.State = GameState.Play;
        Time.timeScale = 1f;
    }
}
