/*
 * Keeps lifetime kill and shot totals in PlayerPrefs and reports them as percentage progress
 * toward five kill tiers and five shot tiers. SaveAchievementStatus adds the current LevelStats
 * counts to the totals and writes them, so calling it twice for one level counts that level twice.
 * LoadAchievementStatus reads the totals back and defaults each to 0. ReportProgress turns each
 * total into a percentage of a tier threshold and passes it to
 * MainMenu_Leaderboard.ReportAchievement.
 */
using UnityEngine;

public static class Social_Achievements
{
    public static int TotalKills;
    public static int TotalShotsFired;
    public static int Kills1Value = 1000;
    public static int Kills2Value = 5000;
    public static int Kills3Value = 10000;
    public static int Kills4Value = 25000;
    public static int Kills5Value = 1000000;

    public static int Shots1Value = 5000;
    public static int Shots2Value = 10000;
    public static int Shots3Value = 50000;
    public static int Shots4Value = 250000;
    public static int Shots5Value = 1000000;

    public static void SaveAchievementStatus()
    {
        // The totals need to be loaded first; otherwise the level's counts are added to 0 and that
        // result overwrites the saved total.
        TotalKills += LevelStats.EnemiesKilled;
        PlayerPrefs.SetInt("TotalKills", TotalKills);

        //Shots Fired
        TotalShotsFired += LevelStats.RoundsShot;
        PlayerPrefs.SetInt("TotalShotsFired", TotalShotsFired);

        PlayerPrefs.Save();
    }

    public static void LoadAchievementStatus()
    {
        // A missing key resets the total to 0 instead of keeping the value in memory.
        if (PlayerPrefs.HasKey("TotalKills"))
            TotalKills = PlayerPrefs.GetInt("TotalKills");
        else TotalKills = 0;

        if (PlayerPrefs.HasKey("TotalShotsFired"))
            TotalShotsFired = PlayerPrefs.GetInt("TotalShotsFired");
        else TotalShotsFired = 0;

    }

    public static void ReportProgress()
    {
        // Progress is total / threshold * 100, truncated to long. For example, 2500 kills give 250
        // for Kills_1, 50 for Kills_2 and 25 for Kills_3, and values above 100 are passed on
        // unclamped.
        Debug.Log("grp.Kills_1 Progress: " + (long)((float)TotalKills / (float)Kills1Value * 100));
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalKills / (float)Kills1Value * 100), "grp.Kills_1");
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalKills / (float)Kills2Value * 100), "grp.Kills_2");
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalKills / (float)Kills3Value * 100), "grp.Kills_3");
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalKills / (float)Kills4Value * 100), "grp.Kills_4");
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalKills / (float)Kills5Value * 100), "grp.Kills_5");

        Debug.Log("grp.Shots_1 Progress: " + (long)((float)TotalShotsFired / (float)Shots1Value * 100));
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalShotsFired / (float)Shots1Value * 100), "grp.Shots_1");
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalShotsFired / (float)Shots2Value * 100), "grp.Shots_2");
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalShotsFired / (float)Shots3Value * 100), "grp.Shots_3");
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalShotsFired / (float)Shots4Value * 100), "grp.Shots_4");
        MainMenu_Leaderboard.ReportAchievement((long)((float)TotalShotsFired / (float)Shots5Value * 100), "grp.Shots_5");   
    }

}
