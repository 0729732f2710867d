using UnityEngine;

/// <summary>
/// Debug reset: with ClearStats ticked, every saved stat is deleted when the game quits. The shop
/// reads WillClearStats and skips saving, so the reset is not written over.
/// </summary>
public class DeleteStatsYOLO : MonoBehaviour
{
    public static bool WillClearStats;

    public bool ClearStats = false;

    void Awake()
    {
        WillClearStats = ClearStats;
    }

    void OnApplicationQuit()
    {
        if (WillClearStats)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }
}
