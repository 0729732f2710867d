/*
 * On screens at least 1100 pixels wide, shifts this GUITexture's inset horizontally by MoveXAmount
 * pixels (88 by default), once on Awake.
 */
using UnityEngine;

public class MoveGUITextureBy : MonoBehaviour
{
    public int MoveXAmount = 88;

    void Awake()
    {
        if ( Screen.width >= 1100 )
        {
            GUI_Helper.ChangeGUIInsetByPixels( this.GetComponent<GUITexture>(), MoveXAmount );
        } 
    }
}
