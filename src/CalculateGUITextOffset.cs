/*
 * Rescales this GUIText's pixel offset once on Awake from the 960×640 layout to the current screen
 * size.
 */
using UnityEngine;

public class CalculateGUITextOffset : MonoBehaviour
{
    public bool smallFont = false;

    void Awake()
    {
        this.GetComponent<GUIText>().pixelOffset = GUI_Helper.CalculateOffset( this.GetComponent<GUIText>().pixelOffset );
    }
}
