// Stand-in for the NGUI 2.x UI library's widgets, button, root and event listener: the members the game calls, no drawing.
using UnityEngine;

// Base of the drawn widgets: its color (alpha in color.a) is what TweenAlpha fades.
public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1f, 1f, 1f, 1f);
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISlider : MonoBehaviour
{
    public float sliderValue = 1f;
}

// Set by its owner (SettingsMenu_CheckBox flips its own state on OnClick and writes isChecked), so a tap does not toggle it here.
public class UICheckbox : MonoBehaviour
{
    public bool isChecked;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 640;
}

// A disabled button gets no taps: NGUI's camera skips a button whose collider is off (the host's tap checks isEnabled).
public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

// Added on demand by Get; the object's OnClick message raises onClick with the object.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    void OnClick() { if (onClick != null) onClick(gameObject); }

    // A copy keeps no subscribers, as Unity does not copy delegates.
    protected internal override void OnEngineClone() { onClick = null; }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

