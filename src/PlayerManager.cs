/*
 * Holds shared player state: the rank, which persists across runs in PlayerPrefs under
 * "player_rank", the kill count, and a static game state read by other scripts. Awake loads the
 * rank, resets LevelStats and enters Play. Update adds elapsed time to LevelStats.GameTime only
 * while the state is Play.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    #region Propeties
    /// <summary>
    /// Static, so every script sees one state. PlayerHealth sets it to GameOver on death.
    /// </summary>
    public static GameState State;
    public IWeapon ActiveWeapon;
    public TP_Controller Controller;
    public Targeting TargetingScript;

    public float MeleeRange;
    public int Kills;

    public int rankOnStart;
    private int _rank;

    public int rank 
    {
        get { return _rank; }
        // Values above maxPlayerRank are ignored. With a maximum of 10, setting 11 keeps the
        // previous rank.
        set { if (value <= maxPlayerRank) { _rank = value; } }
    }
    public int maxPlayerRank = 10;
    #endregion


    #region MonoBehaviour Methods
    private void Awake()
    {
        // Writes _rank directly, so the maxPlayerRank check in the setter does not apply to a
        // stored value.
        if (!PlayerPrefs.HasKey("player_rank")) { _rank = rankOnStart; }
        else { _rank = LoadPlayerRank(); }

        if (Controller == null) { Controller = GetComponent<TP_Controller>(); }
        if (TargetingScript == null) { TargetingScript = GetComponent<Targeting>(); }

        LevelStats.ResetValues();
        State = GameState.Play;
    }

    private void Update()
    {
        if (State == GameState.Play) { LevelStats.GameTime += Time.deltaTime; }
    }
    #endregion


    /// <summary>
    /// Stores the current rank and flushes PlayerPrefs to disk.
    /// </summary>
    public void SavePlayerRank(int score)
    {
        PlayerPrefs.SetInt("player_rank", _rank);
        PlayerPrefs.Save();
    }

    public int LoadPlayerRank()
    {
        if (PlayerPrefs.HasKey("player_rank")) { return PlayerPrefs.GetInt("player_rank"); }
        else { return rankOnStart; }
    }
}
