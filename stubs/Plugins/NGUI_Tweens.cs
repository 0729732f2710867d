// Stand-in for the NGUI 2.x UI library's tweeners (UITweener, TweenAlpha, TweenScale, TweenPosition): a tween runs in Update over duration, then switches itself off.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public int tweenGroup;
    public GameObject eventReceiver;
    public string callWhenFinished;
    float factor;
    float direction = 1f;

    // Runs (enables) the tween towards `to` (forward) or back towards `from`, from where it stands.
    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start: the `from` value is applied at once.
    public void Reset()
    {
        factor = 0f;
        Sample(0f);
    }

    protected void Update()
    {
        factor = duration > 0f ? Mathf.Clamp01(factor + direction * Time.deltaTime / duration) : (direction > 0f ? 1f : 0f);
        Sample(factor);
        if (direction > 0f ? factor < 1f : factor > 0f) return;
        enabled = false;
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
    }

    protected abstract void Sample(float t);
}

// Fades the alpha of the widget (UISprite, UILabel) on the same object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float t)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color.a = from + (to - from) * t;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1f, 1f, 1f);
    public Vector3 to = new Vector3(1f, 1f, 1f);

    protected override void Sample(float t) { transform.localScale = from + (to - from) * t; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t) { transform.localPosition = from + (to - from) * t; }
}
