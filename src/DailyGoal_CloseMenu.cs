/*
 * Turns a GUITexture into a close button for the daily-goal menu. On desktop devices it reacts to
 * a left-mouse release over the texture, and on other devices to the first touch that begins over
 * it. Each press plays the click clip, raises the static onCloseMenu event and, 0.3 seconds later,
 * clears DailyGoal_Menu.MenuLaunched.
 */
using UnityEngine;

public class DailyGoal_CloseMenu : MonoBehaviour
{
    public delegate void EventHandler();
    /// <summary>
    /// Static, so listeners subscribe without needing a reference to this button.
    /// </summary>
    public static event EventHandler onCloseMenu;

    #region Data members

    public AudioClip ClickAudio;
    public Color DownColor;
    Color originalColor;
    GUITexture gui;
    bool debug_MouseEnabled;
    #endregion

    #region Properties

    public GUITexture GUI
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

    #endregion

    #region Implementation

    void Awake()
    {
        gui = GetComponent<GUITexture>();
        originalColor = gui.color;

        // Decided once in Awake: only the Desktop device type uses the mouse path, and every other
        // type reads touches.
        if ( SystemInfo.deviceType == DeviceType.Desktop )
        {
            debug_MouseEnabled = true;
        }
        else
        {
            debug_MouseEnabled = false;
        }
    } //end Awake

    void Update()
    {
        if ( debug_MouseEnabled )
        {
            if ( gui.HitTest( Input.mousePosition ) )
            {
                if ( Input.GetMouseButtonUp( 0 ) )
                {
                    MainMenu_ButtonAudio.Instance.PlayClip( ClickAudio );
                    Invoke( "ResetMenuLaunched", 0.3f );
                    OnCloseMenu();
                }
            }
            // Returning here keeps desktop input out of the touch loop.
            return;
        }

        for ( int i = 0; i < Input.touchCount; i++ )
        {
            Touch _touch = Input.GetTouch( i );

            if ( gui.HitTest( _touch.position ) )
            {
                if ( _touch.phase == TouchPhase.Began )
                {
                    MainMenu_ButtonAudio.Instance.PlayClip( ClickAudio );
                    OnCloseMenu();
                    Invoke( "ResetMenuLaunched", 0.3f );
                    // Stops after the first matching touch, so one frame closes the menu at most
                    // once.
                    break;
                } //end if                
            } //end if
        } //end for        
    }

    void OnCloseMenu()
    {
        // With no subscribers, the press still plays audio and schedules the reset; only the event
        // call is skipped.
        if ( onCloseMenu != null )
        {
            onCloseMenu();
        } //end if
    } //end OnCloseMenu

    void ResetMenuLaunched()
    {
        DailyGoal_Menu.MenuLaunched = false;
    } //end ResetMenuLaunched

    #endregion
}
