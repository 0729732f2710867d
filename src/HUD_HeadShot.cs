/*
 * Flashes a sprite by restarting its TweenAlpha. LateUpdate turns the sprite off during play once
 * its alpha has faded to 0.1 or lower, and Awake stores this object in the static Instance.
 */
using UnityEngine;

public class HUD_HeadShot : MonoBehaviour
{
    public static HUD_HeadShot Instance;
    public UISprite sprite;
    private TweenAlpha _alphaTween;

    public void ShowGUI()
    {
        sprite.enabled = true;
        _alphaTween.Reset();
        _alphaTween.Play(true);
    }

    /// <summary>
    /// pos is not read, so this overload does the same as ShowGUI().
    /// </summary>
    public void ShowGUI(Vector3 pos)
    {
        sprite.enabled = true;
        _alphaTween.Reset();
        _alphaTween.Play(true);
    }

    void Awake()
    {
        Instance = this;
        // The TweenAlpha has to sit on the same GameObject as sprite.
        _alphaTween = sprite.GetComponent<TweenAlpha>();
    }

    void LateUpdate()
    {
        if (PlayerManager.State != GameState.Play)
            return;

        if (sprite.color.a <= 0.1f)
        {
            sprite.enabled = false;
        }
    }
}
