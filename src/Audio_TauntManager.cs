using UnityEngine;

/// <summary>
/// Voice lines: a random taunt for a headshot kill, another kill or the player being hit.
/// </summary>
public class Audio_TauntManager : MonoBehaviour
{
    public static Audio_TauntManager Instance;

    public AudioClip[] HeadshotTaunts;
    public AudioClip[] EnemyKilledTaunts;
    public AudioClip[] PlayerHitTaunts;

    void Awake()
    {
        Instance = this;
    }

    public void PlayHeadshot()
    {
        PlayRandom(HeadshotTaunts);
    }

    public void PlayEnemyKilled()
    {
        PlayRandom(EnemyKilledTaunts);
    }

    public void PlayPlayerHit()
    {
        PlayRandom(PlayerHitTaunts);
    }

    /// <summary>
    /// A taunt that is still playing is not cut off, so lines never talk over each other.
    /// </summary>
    void PlayRandom(AudioClip[] clips)
    {
        if (!audio || audio.isPlaying || clips == null || clips.Length == 0) return;
        audio.clip = clips[Random.Range(0, clips.Length)];
        audio.Play();
    }
}
