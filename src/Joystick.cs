/*
 * Virtual thumbstick driven by touches that begin on the left half of the screen. Update latches
 * one finger and records its offset from where it touched down, and GetAxis turns that offset into
 * a dead-zoned vector scaled by radius. All of this is cleared when the game is not in Play, when
 * no touches exist, or when the latched finger ends or is cancelled.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
    #region Data members

    public float radius;
    public float deadZoneRadius = 5.0f;
    Vector2 startingPosition;
    Vector2 touchDistance;
    Vector2 touchBeganPos;
    int touchFingerId = -1;
    #endregion

    void Awake()
    {
    } //end Awake

    void Start()
    {
        touchBeganPos = Vector2.zero;
        startingPosition = Vector2.zero;
        touchDistance = Vector2.zero;
    } //end Start

    void Update()
    {
        if ( PlayerManager.State != GameState.Play )
        {
            ResetJoystick();
            return;
        }

        int touchCount = Input.touchCount;
        if ( touchCount == 0 )
        {
            ResetJoystick();
            return;
        }
        else
        {
            for ( int i = 0; i < touchCount; i++ )
            {
                Touch touch = Input.GetTouch( i );
                if ( touch.position.x < Screen.width / 2 && touch.phase == TouchPhase.Began )
                {
                    touchBeganPos = touch.position;
                    // Any new left-half touch takes over, replacing both the tracked finger and
                    // its origin.
                    if ( touchFingerId == -1 || touch.fingerId != touchFingerId )
                    {
                        touchFingerId = touch.fingerId;
                    } //end if
                } //end if

                // Once latched, the finger keeps steering even after it crosses into the right
                // half.
                if ( touchFingerId == touch.fingerId )
                {
                    touchDistance = touch.position - touchBeganPos;
                    if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
                    {
                        ResetJoystick();
                    } //end if
                } //end if
            } //end for
        }
    } //end Update

    public Vector3 GetAxis()
    {
        Vector3 displacement = new Vector3( touchDistance.x, touchDistance.y, 0.0f ) - new Vector3( startingPosition.x, startingPosition.y, 0.0f );
        // Example: with radius 50, an offset of (30, 40) has magnitude 50 and yields (0.6, 0.8,
        // 0). Offsets shorter than deadZoneRadius return zero. The result is not clamped, so (60,
        // 80) gives (1.2, 1.6, 0).
        return displacement.magnitude < deadZoneRadius ? Vector3.zero : displacement / radius;
    } //end GetAxis

    void ResetJoystick()
    {
        startingPosition = Vector2.zero;
        touchDistance = Vector2.zero;
        touchFingerId = -1;
    } //end ResetJoystick

    bool IsFingerDown()
    {
        return touchFingerId == -1 ? false : true;
    } //end IsFingerDown

    /// <summary>
    /// Resets only when the given finger is the one currently latched.
    /// </summary>
    void LatchedFinger( int fingerId )
    {
        if ( touchFingerId == fingerId )
        {
            ResetJoystick();
        } //end if
    } //end
}
