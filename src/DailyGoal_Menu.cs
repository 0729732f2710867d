using UnityEngine;

/// <summary>
/// Opens the daily-goal menu when its GUITexture is touched (clicked on desktop) and hides it on
/// DailyGoal_CloseMenu.onCloseMenu. MenuLaunched stays true while the menu is open; the close
/// button clears it 0.3 s after closing, so the closing touch does not open the menu again.
/// </summary>
public class DailyGoal_Menu : MonoBehaviour
{
    #region Data members

    public static bool MenuLaunched;

    public GameObject[] MenuElements;
    GUITexture gui;
    bool debug_MouseEnabled;
    #endregion

    #region Implementation

    void Awake()
    {
        gui = GetComponent<GUITexture>();
        debug_MouseEnabled = SystemInfo.deviceType == DeviceType.Desktop;
        MenuLaunched = false;
        DailyGoal_CloseMenu.onCloseMenu += CloseMenu;
    } //end Awake

    void Start()
    {
        CloseMenu();
    }

    void OnDestroy()
    {
        DailyGoal_CloseMenu.onCloseMenu -= CloseMenu;
    }

    void Update()
    {
        if ( MenuLaunched )
        {
            return;
        }

        if ( debug_MouseEnabled )
        {
            if ( Input.GetMouseButtonUp( 0 ) && gui.HitTest( Input.mousePosition ) )
            {
                LaunchMenu();
            }
            return;
        }

        for ( int i = 0; i < Input.touchCount; i++ )
        {
            Touch _touch = Input.GetTouch( i );
            if ( _touch.phase == TouchPhase.Began && gui.HitTest( _touch.position ) )
            {
                LaunchMenu();
                break;
            } //end if
        } //end for
    }

    void LaunchMenu()
    {
        MenuLaunched = true;
        foreach ( GameObject go in MenuElements )
        {
            go.SetActive( true );
        }
    }

    void CloseMenu()
    {
        foreach ( GameObject go in MenuElements )
        {
            go.SetActive( false );
        }
    }
    #endregion
}
