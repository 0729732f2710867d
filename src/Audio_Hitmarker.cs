using UnityEngine;

/// <summary>
/// The hit-confirm sounds that EnemyHealth plays when the player damages an enemy.
/// </summary>
public class Audio_Hitmarker : MonoBehaviour
{
    public static Audio_Hitmarker Instance;

    public AudioClip HeadshotClip;
    public AudioClip HitmarkerClip;

    void Awake()
    {
        Instance = this;
    }

    public void PlayHeadshot()
    {
        PlayClip(HeadshotClip);
    }

    public void PlayHitmarker()
    {
        PlayClip(HitmarkerClip);
    }

    /// <summary>
    /// Played as one-shots, so rapid hits overlap instead of cutting each other off.
    /// </summary>
    void PlayClip(AudioClip clip)
    {
        if (clip == null || !audio) return;
        audio.PlayOneShot(clip);
    }
}
