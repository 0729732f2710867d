/*
 * Wraps an NGUI UIButton for the pause menu. The UI's OnClick message is forwarded to onClick
 * subscribers, and SetEnabled and GetEnabled pass through to the button's isEnabled. Awake logs
 * the object's name when no UIButton is found.
 */
using UnityEngine;

public class PauseMenu_Button : MonoBehaviour, IControlClickable
{
    private UIButton _button;

    public event EventHandler onClick;   

    void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            Debug.Log(name + " neeksiste ieksh Awake()");
        }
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
        if (_button == null)
        {
            Debug.Log(name + " neeksiste");
        }
        _button.isEnabled = value;
    }
    public bool GetEnabled()
    {
        return _button.isEnabled;
    }
}
