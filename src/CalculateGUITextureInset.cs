/*
 * Once on Awake, maps this GUITexture's pixel inset from the 960×640 layout to the current screen.
 * CalculateScale chooses whether the height is scaled by screen height or by the width factor.
 */
using UnityEngine;

public class CalculateGUITextureInset : MonoBehaviour
{
    public bool CalculateScale = false;
    void Awake()
    {
        if ( CalculateScale )
        {
            this.GetComponent<GUITexture>().pixelInset = GUI_Helper.CalculateOffset( this.GetComponent<GUITexture>().pixelInset, true );
        }
        else
        {
            this.GetComponent<GUITexture>().pixelInset = GUI_Helper.CalculateOffset( this.GetComponent<GUITexture>().pixelInset, false );
        } //end if
    }
}
