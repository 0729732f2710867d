using UnityEngine;

/// <summary>
/// While held, fires the active weapon every frame as long as the player is alive. NGUI OnPress
/// tracks the press, and on non-handheld devices the left mouse button does too.
/// </summary>
public class FireButton : MonoBehaviour
{
    #region Data members
    
    /// <summary>
    /// The last Awake wins.
    /// </summary>
    public static FireButton Instance;

    public PlayerManager playerManager;
    public bool EnabledByDefault = true;

    bool messageActive;
    bool debug_MouseEnabled;

    #endregion

    #region Properties

    public bool MessageActive { get; set; }

    #endregion

    void Awake()
    {
        Instance = this;
        if ( !playerManager )
        {
            playerManager = GameObject.FindWithTag( "Player" ).GetComponent<PlayerManager>();
        } //end if

        if ( SystemInfo.deviceType == DeviceType.Handheld )
        {
            //Ipad
            debug_MouseEnabled = false;
        }
        else
        {
            //Editor
            debug_MouseEnabled = true;
        } //end if

    }

    void Start()
    {
    }

    void Update()
    {
        // Nothing fires while not alive, and the press state is kept as is.
        if ( PlayerManager.State != GameState.Play ) { return; }

        if ( debug_MouseEnabled )
        {
            if ( Input.GetMouseButtonDown( 0 ) )
            {
                messageActive = true;
            } //end if
            if(Input.GetMouseButtonUp ( 0 ) )
            {
                messageActive = false;
            } //end if

        }//end if

        // Exposes the press state to other scripts. No weapon is active until the first one has
        // switched in, half a second into the level.
        this.MessageActive = messageActive;
        if ( messageActive && playerManager.ActiveWeapon != null )
        {
            playerManager.ActiveWeapon.Fire();
        } //end if
    }

    void OnPress( bool isDown )
    {
        if ( isDown )
        {
            messageActive = true;
        }
        else
        {
            messageActive = false;
        } //end if

    }
}
