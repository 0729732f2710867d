/*
 * Reports per-frame swipe deltas from a finger that begins on the right half of the screen,
 * exposed through SwipeDirection and the static Instance. Movement within DeadZone of the
 * touch-down point reads as zero. The Y component is negated while the invert checkbox is ticked.
 */
using UnityEngine;

public class SwipeLook : MonoBehaviour
{
    #region Data members

    public static SwipeLook Instance;
    public SettingsMenu_CheckBox InvertCheckBox;
    public float DeadZone = 5.0f;
    Vector2 _touchDownPos;
    Vector2 _swipeDirection;
    Vector2 _oldTouchPos;    
    int _touchID = -1;
    bool _invertY = false;
    #endregion

    #region Proeprties

    public Vector2 SwipeDirection
    {
        get
        {
            return _swipeDirection;
        }
    }
    #endregion

    #region Implementation

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Subscribes before reading the checkbox, so later clicks keep _invertY in sync. OnDestroy
        // removes the handler.
        InvertCheckBox.onClick += SetInvert;
        SetInvert();
    }

    void OnDestroy()
    {
        InvertCheckBox.onClick -= SetInvert;
    }

    void Update()
    {
        for ( int i = 0; i < Input.touchCount; i++ )
        {
            Touch _touch = Input.GetTouch( i );
            if ( _touch.phase == TouchPhase.Began )
            {
                if ( _touch.position.x > Screen.width * 0.5f )
                {
                    _touchDownPos = _touch.position;
                    _oldTouchPos = _touchDownPos;

                    // Any new right-half touch takes over the tracked finger and starts from a
                    // zero direction.
                    if ( _touchID == -1 || _touchID != _touch.fingerId )
                    {
                        _touchID = Input.GetTouch( i ).fingerId;
                        _swipeDirection = Vector2.zero;
                    }
                }
            }

            if ( _touchID == _touch.fingerId )
            {
                // Example with DeadZone 5: after a touch-down at (800, 300), a move to (803, 302)
                // stays inside the zone, gives zero and leaves _oldTouchPos in place. A later move
                // to (810, 305) then gives (10, 5), measured from the down point.
                if ( ( _touch.position - _touchDownPos ).magnitude < DeadZone )
                {
                    _swipeDirection = Vector2.zero;
                }
                else
                {
                    _swipeDirection = _touch.position - _oldTouchPos;
                    _oldTouchPos = _touch.position;
                    if ( _invertY )
                    {
                        _swipeDirection.Set( _swipeDirection.x, -_swipeDirection.y );
                    } //end if

                } //end if

                // The ending frame still computes a delta above, then zeroes it and frees the slot
                // for a new finger.
                if ( _touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled )
                {
                    _swipeDirection = Vector2.zero;
                    _touchID = -1;
                }
            }
        }
    } //end Update
    void SetInvert()
    {
        _invertY = InvertCheckBox.CheckEnabled;
    } //end SetInvert
    #endregion
}
