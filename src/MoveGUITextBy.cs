/*
 * On screens at least 1100 pixels wide, shifts this GUIText horizontally by MoveXAmount pixels (88
 * by default), once on Awake.
 */
using UnityEngine;

public class MoveGUITextBy : MonoBehaviour
{
    public int MoveXAmount = 88;

    void Awake()
    {
        if ( Screen.width >= 1100 )
        {
            GUI_Helper.ChangeGUIInsetByPixels( this.GetComponent<GUIText>(), MoveXAmount );
        }
    }
}
