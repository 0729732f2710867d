/*
 * Shows a timed message and then hides it with an animation. ShowGUI activates tweenableObject and
 * plays the child scale tweens in group 0. It then schedules HideAfterDelay after hideDelay
 * seconds, which plays the group 1 tweens and schedules HideGUI for when they should have
 * finished. Start calls HideGUI so the message begins hidden, and isEnabled reports the state last
 * set by ShowGUI or HideGUI.
 */
using UnityEngine;

public class HUD_EnemyWaveMessage : MonoBehaviour
{
    public GameObject tweenableObject;
    /// <summary>
    /// Collected once in Awake from tweenableObject and its children; group 0 is the show animation
    /// and group 1 the hide animation.
    /// </summary>
    private TweenScale[] _scaleTweens;
    private bool _isEnabled;

    public bool isEnabled
    {
        get
        {
            return _isEnabled;
        }
    }

    public float hideDelay = 3f;

	void Awake()
    {
        _scaleTweens = tweenableObject.GetComponentsInChildren<TweenScale>();
    }

	void Start ()
    {
        HideGUI();
    }

    void Update()
    {

    }

    public void ShowGUI()
    {
        tweenableObject.SetActive(true);
        foreach (TweenScale tweenscale in _scaleTweens)
        {
            if (tweenscale.tweenGroup == 0)
            {
                tweenscale.Reset();
                tweenscale.enabled = true;
                tweenscale.Play(true);
            }
        }
        _isEnabled = true;
        // Invoke finds the method by its string name, so renaming HideAfterDelay breaks this
        // without a compile error.
        Invoke("HideAfterDelay", hideDelay);
    }

    public void HideGUI()
    {
        tweenableObject.SetActive(false);
        foreach (TweenScale tweenscale in _scaleTweens)
        {
            tweenscale.Reset();
            tweenscale.enabled = false;
        }
        _isEnabled = false;
    }

    void HideAfterDelay()
    {
        // If no tween is in group 1, the delay stays at 1 second. With several group 1 tweens, the
        // last one in the array sets it: durations 0.4 then 0.7 give 0.7, and the reverse order
        // gives 0.4.
        float delay = 1f;
        foreach (TweenScale tweenscale in _scaleTweens)
        {
            if (tweenscale.tweenGroup == 1)
            {
                tweenscale.Reset();
                tweenscale.enabled = true;
                tweenscale.Play(true);
                delay = tweenscale.duration;
            }
        }
        Invoke("HideGUI", delay);
    }
}
