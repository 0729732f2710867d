/*
 * Holds per-level counters as static fields shared across the game; ResetValues sets every one of
 * them back to zero or false.
 */
using UnityEngine;

public static class LevelStats
{
	public static int BarrelsDestroyed = 0;
	public static int BullseyesDestroyed;
	public static int EnemiesKilled;
	public static int EnemiesKilledWithHandbag;
	public static int EnemiesKilledWithHeadshots;
	public static int RoundsShot;
	public static int CoinsCollected;
	public static float DistanceTravelled;
	public static float GameTime;
	public static int Score;
	public static int Coins;
	public static int ArmorDepletedCounter; 
	public static bool AmmoDepleted;
	public static float AmmoRefillProgress;

	public static void LoadValues()
	{

	}

	public static void SaveValues()
	{

	}

	/// <summary>
	/// Static fields keep their values across scene loads, so this is what starts a level's counts
	/// from zero. Social_Achievements.SaveAchievementStatus reads EnemiesKilled and RoundsShot, so
	/// resetting before it runs would add nothing to the totals.
	/// </summary>
	public static void ResetValues()
	{
		BarrelsDestroyed = 0;
		BullseyesDestroyed = 0;
		EnemiesKilled = 0;
		EnemiesKilledWithHandbag = 0;
		EnemiesKilledWithHeadshots = 0;
		RoundsShot = 0;
		CoinsCollected = 0;
		DistanceTravelled = 0;
		GameTime = 0;
		Score = 0;
		Coins = 0;
		ArmorDepletedCounter = 0;
		AmmoDepleted = false;
        AmmoRefillProgress = 0;
	}
}
