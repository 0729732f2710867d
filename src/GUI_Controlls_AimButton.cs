/*
 * Toggles the player controller's aim mode when this button is released. If no controller is
 * assigned, Awake falls back to the TP_Controller on the Player-tagged object.
 */
using UnityEngine;

public class GUI_Controlls_AimButton : MonoBehaviour
{
    UIButton gui;

    public TP_Controller ControllerScript;

    #region Properties

    public UIButton GUI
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

    void Awake()
    {
        if ( !ControllerScript )
        {
            ControllerScript = GameObject.FindWithTag( "Player" ).GetComponent<TP_Controller>();
        } //end if

        gui = this.GetComponent<UIButton>();
    }

    void Start()
    {
    }

    void OnPress( bool isDown )
    {
        if ( !isDown )
        {
            // AimMode flips before OnAimButton runs, so the handler sees the new value. The
            // press-down half of the input does nothing.
            ControllerScript.AimMode = !ControllerScript.AimMode;
            ControllerScript.OnAimButton();
        } //end if
    }
}
