using UnityEngine;

/// <summary>
/// The game service's achievements; Social_Achievements reports the lifetime totals through it.
/// </summary>
public class MainMenu_Leaderboard : MonoBehaviour
{
    /// <summary>
    /// progress is a percentage; values above 100 mean the achievement is done.
    /// </summary>
    public static void ReportAchievement(long progress, string id)
    {
        Social.ReportProgress(id, progress, success =>
        {
            if (!success) { Debug.Log("Achievement " + id + " not reported"); }
        });
    }
}
