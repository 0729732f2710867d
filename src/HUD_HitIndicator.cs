/*
 * Shows which side the player was hit from. PlayerHealth's HitEvent only sets a flag, and the next
 * Update during play consumes it. ShowIndicator then chooses the left, right or bottom sprite from
 * HitDirection relative to the player's facing and restarts that sprite's alpha tween. On frames
 * without a hit, each sprite is switched off once its tween has taken its alpha to 0.1 or lower.
 */
using UnityEngine;

public class HUD_HitIndicator : MonoBehaviour
{
    public PlayerHealth HealthScript = null;
    public UISprite Left, Right, Bottom;
    public float FadeRate = 0.5f;
    private TweenAlpha _leftTween, _rightTween, _bottomTween;
    private bool hit;

    void Awake()
    {
        // Falls back to the PlayerHealth on the object tagged Player when none is assigned.
        if (!HealthScript)
            HealthScript = GameObject.FindWithTag("Player").GetComponent<PlayerHealth>();

        HealthScript.HitEvent += SetHit;
        _leftTween = Left.GetComponent<TweenAlpha>();
        _rightTween = Right.GetComponent<TweenAlpha>();
        _bottomTween = Bottom.GetComponent<TweenAlpha>();
    }

    void OnDestroy()
    {
        HealthScript.HitEvent -= SetHit;
    }

    void Start()
    {
        FadeIndicator(Left, 0.1f);
        FadeIndicator(Right, 0.1f);
        FadeIndicator(Bottom, 0.1f);
    }

    void Update()
    {
        if (PlayerManager.State != GameState.Play)
            return;

        // A hit and the fade check never run in the same frame; the frame that shows an indicator
        // skips fading.
        if (hit)
        {
            ShowIndicator();
            hit = false;
        }
        else
        {
            FadeIndicator(Left, FadeRate);
            FadeIndicator(Right, FadeRate);
            FadeIndicator(Bottom, FadeRate);
        }
    }

    void ShowIndicator()
    {
        // The cross product with forward points up or down depending on which side HitDirection
        // lies, so its dot with up gives a signed side value. For example, forward (0,0,1) and
        // HitDirection (1,0,0) give cross (0,1,0), dot 1, which selects Left. HitDirection is not
        // normalized here, so its length scales the value checked against the 0.3 thresholds.
        Vector3 cross = Vector3.Cross(HealthScript.transform.forward, HealthScript.HitDirection);
        float dot = Vector3.Dot(cross, HealthScript.transform.up);
        
        // Directions more than 120 degrees from forward (cosine below -0.5) show nothing;
        // HitDirection (0,0,-1) with forward (0,0,1) gives -1 and returns.
        if (Vector3.Dot(HealthScript.transform.forward, HealthScript.HitDirection.normalized) < -0.5f)
        {
            return;
        }

        // Side values between -0.3 and 0.3 fall through to the bottom indicator.
        if (dot < -0.3f)
        {
            EnableGUI(Right, _rightTween);
        }
        else if (dot > 0.3f)
        {
            EnableGUI(Left, _leftTween);
        }
        else
        {
            EnableGUI(Bottom, _bottomTween);
        }
    }

    /// <summary>
    /// fadeRate is not read; the tween lowers the alpha, and this method only disables a sprite
    /// that has faded.
    /// </summary>
    void FadeIndicator(UISprite gui, float fadeRate)
    {
        if (gui.color.a <= 0.1f)
        {
            gui.enabled = false;
        }
    }

    void EnableGUI(UISprite gui, TweenAlpha tween)
    {
        gui.enabled = true;
        tween.Reset();
        tween.Play(true);
    }

    public void SetHit()
    {
        hit = true;
    }
}
