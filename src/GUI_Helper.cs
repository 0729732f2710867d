/*
 * Static helpers that adapt GUI layout authored for a 960×640 screen to the running resolution.
 * Positions scale per axis by Screen.width/960 and Screen.height/640. Sizes use the same factors
 * or the width factor alone. Font assets are swapped at a 1300-pixel screen width, and the two
 * ChangeGUIInsetByPixels overloads shift an element horizontally by a fixed pixel count.
 */
using UnityEngine;

public class GUI_Helper : MonoBehaviour
{
    #region Statics

    /// <summary>
    /// Example on a 1920×1440 screen: source (96, 64, 100, 50) is placed at (192, 144). With
    /// calcScale the size becomes 200×112.5; without it, both sides use the width factor 2, giving
    /// 200×100 and keeping the aspect ratio.
    /// </summary>
    public static Rect CalculateOffset( Rect source, bool calcScale )
    {
        Rect relativeOffset;
        if( calcScale )
        {
            relativeOffset = new Rect(source.x / 960.0f, source.y / 640.0f, Screen.width / 960.0f, Screen.height / 640.0f);
        }
        else
        {
            relativeOffset = new Rect(source.x / 960.0f, source.y / 640.0f, Screen.width / 960.0f, Screen.width / 960.0f);
        }
        
        Rect _offset = new Rect( Screen.width * relativeOffset.x, Screen.height * relativeOffset.y, source.width * relativeOffset.width, source.height * relativeOffset.height );
        return _offset;
    }

    public static Vector2 CalculateOffset( Vector2 source )
    {
        Vector2 relativeOffset = new Vector2( source.x / 960.0f, source.y / 640.0f );
        Vector2 _offset = new Vector2( Screen.width * relativeOffset.x, Screen.height * relativeOffset.y );
        return _offset;
    }

    /// <summary>
    /// Returns the inverse of the width factor, e.g. 0.5 on a 1920-pixel-wide screen.
    /// </summary>
    public static float CalculateJoystickSensitivity()
    {
        return 960.0f / Screen.width;
    }

    public static void CalculateFontSize( GUIText source )
    {
        float relativeWidth = Screen.width / 1300.0f;
        // A width up to 1300 pixels (ratio ≤ 1) loads the IPAD1 font and material, and anything
        // wider loads IPAD3. Exactly one of the two branches runs.
        if ( relativeWidth <= 1.0f )
        {
            source.font = ( Font )Resources.Load( "fonts/INFO_TEXT_IPAD1" );
            source.material = ( Material )Resources.Load( "fonts/m_INFO_TEXT_IPAD1" );
        } //end if

        if ( relativeWidth > 1.0f )
        {
            source.font = ( Font )Resources.Load( "fonts/INFO_TEXT_IPAD3" );
            source.material = ( Material )Resources.Load( "fonts/m_INFO_TEXT_IPAD3" );
        } //end if
    }

    public static void CalculateFontSize( GUIText source, bool useSmallFont )
    {
        float relativeWidth = Screen.width / 1300.0f;
        if ( useSmallFont )
        {
            if ( relativeWidth <= 1.0f )
            {
                source.font = ( Font )Resources.Load( "fonts/AMMO_DISPLAY_IPAD1" );
                source.material = ( Material )Resources.Load( "fonts/m_AMMO_DISPLAY_IPAD1" );
            } //end if

            if ( relativeWidth > 1.0f )
            {
                source.font = ( Font )Resources.Load( "fonts/AMMO_DISPLAY_IPAD3" );
                source.material = ( Material )Resources.Load( "fonts/m_AMMO_DISPLAY_IPAD3" );
            } //end if
        } 
        else
        {
            // Without useSmallFont this falls back to the INFO_TEXT font pair.
            CalculateFontSize( source );
        } //end if
    }

    public static void ChangeGUIInsetByPixels( GUITexture texture, int x )
    {
        texture.pixelInset = new Rect( texture.pixelInset.x + x, texture.pixelInset.y, texture.pixelInset.width, texture.pixelInset.height );
    }

    public static void ChangeGUIInsetByPixels( GUIText text, int x )
    {
        text.pixelOffset = new Vector2( text.pixelOffset.x + x, text.pixelOffset.y );
    }

    #endregion
}
