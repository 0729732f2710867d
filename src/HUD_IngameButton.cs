/*
 * Wraps an NGUI UIButton. The OnClick message the UI sends is forwarded to onClick subscribers,
 * and SetEnabled and GetEnabled pass through to the button's isEnabled.
 */
using UnityEngine;

public class HUD_IngameButton : MonoBehaviour, IControlClickable
{
    public bool OnRelease = false;

    private UIButton _button;

    public event EventHandler onClick;   

    void Awake()
    {
        _button = GetComponent<UIButton>();
    }

    void OnClick()
    {
        // The null check skips the call when there are no subscribers.
        if(onClick != null)
        {
            onClick();
        }
    }

    public void SetEnabled(bool value)
    {
        _button.isEnabled = value;
    }
    public bool GetEnabled()
    {
        return _button.isEnabled;
    }
}
