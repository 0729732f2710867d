/*
 * Each frame Update polls every goal; a goal reads the LevelStats counter that its Counter value
 * selects and latches Completed once that counter reaches Target, so a later drop never clears it.
 */
using UnityEngine;

/// <summary>
/// The daily goals of the level. A goal is completed once its LevelStats counter reaches its
/// target; the pause menu shows the bonus when all of them are.
/// </summary>
public class DailyGoalManager : MonoBehaviour
{
    public enum Counter
    {
        EnemiesKilled,
        EnemiesKilledWithHeadshots,
        EnemiesKilledWithHandbag,
        BarrelsDestroyed,
        BullseyesDestroyed,
        CoinsCollected,
        RoundsShot
    }

    [System.Serializable]
    public class Goal
    {
        public Counter counter;
        public int Target;
        private bool completed;

        public bool Completed { get { return completed; } }

        public void Check()
        {
            // Reaching the target counts: with Target 5, a counter of 5 completes the goal, and a
            // Target of 0 or below completes on the first check.
            if (!completed && Value() >= Target) { completed = true; }
        }

        int Value()
        {
            switch (counter)
            {
                case Counter.EnemiesKilled: return LevelStats.EnemiesKilled;
                case Counter.EnemiesKilledWithHeadshots: return LevelStats.EnemiesKilledWithHeadshots;
                case Counter.EnemiesKilledWithHandbag: return LevelStats.EnemiesKilledWithHandbag;
                case Counter.BarrelsDestroyed: return LevelStats.BarrelsDestroyed;
                case Counter.BullseyesDestroyed: return LevelStats.BullseyesDestroyed;
                case Counter.CoinsCollected: return LevelStats.CoinsCollected;
                // RoundsShot falls to the default, as would any other Counter value.
                default: return LevelStats.RoundsShot;
            }
        }
    }

    public static DailyGoalManager Instance;

    /// <summary>
    /// Starts empty, so Update loops over nothing when no goals are assigned.
    /// </summary>
    public Goal[] Goals = new Goal[0];

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        foreach (Goal goal in Goals)
        {
            goal.Check();
        }
    }
}
