using UnityEngine;

/// <summary>
/// The sound setting of the level: sounds that check isMuted stay silent while the sound checkbox
/// of the settings is off.
/// </summary>
public class Audio_SoundManager : MonoBehaviour
{
    public static Audio_SoundManager Instance;

    public SettingsMenu_CheckBox SoundCheckBox;

    public bool isMuted
    {
        get { return SoundCheckBox != null && !SoundCheckBox.CheckEnabled; }
    }

    void Awake()
    {
        Instance = this;
    }
}
