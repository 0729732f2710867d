using UnityEngine;

/// <summary>
/// Plays the menu music on its AudioSource. The music follows the music checkbox of the settings,
/// and ChangeAudioState mutes it for a while, for example during a video ad.
/// </summary>
public class Audio_MusicManager : MonoBehaviour
{
    public static Audio_MusicManager Instance;

    public SettingsMenu_CheckBox MusicCheckBox;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Subscribes, then applies the checkbox's saved state, since no click has happened yet.
    /// </summary>
    void Start()
    {
        MusicCheckBox.onClick += OnMusicCheckBox;
        OnMusicCheckBox();

        audio.loop = true;
        if (!audio.isPlaying) audio.Play();
    }

    void OnDestroy()
    {
        MusicCheckBox.onClick -= OnMusicCheckBox;
    }

    void OnMusicCheckBox()
    {
        ChangeAudioState(!MusicCheckBox.CheckEnabled);
    }

    /// <summary>
    /// True mutes the music, false lets it be heard again.
    /// </summary>
    public void ChangeAudioState(bool mute)
    {
        audio.mute = mute;
    }
}
