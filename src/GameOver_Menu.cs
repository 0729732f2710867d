using UnityEngine;

/// <summary>
/// The end of the level. ShowMenu shows the game-over menu and keeps the level's results: the
/// player's rank, the lifetime achievement totals and the score, which is added to the balance
/// ("total_score") that the shop and the revive spend.
/// </summary>
public class GameOver_Menu : MonoBehaviour
{
    #region Propeties
    public static GameOver_Menu Instance;
    #endregion


    #region Fields and Components
    public GameObject[] MenuObjects;
    public HUD_IngameButton PlayAgainButton;
    public HUD_IngameButton MainMenuButton;
    public int MainMenuLevelID;

    public PlayerManager playerManager;

    private bool menuShown;
    #endregion


    #region MonoBehaviour Methods
    private void Awake()
    {
        Instance = this;
        PlayAgainButton.onClick += PlayAgain;
        MainMenuButton.onClick += GoToMainMenu;
    }

    private void Start()
    {
        // The player is found here, while it is still active; it is deactivated when it dies.
        if (playerManager == null) { playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>(); }

        menuShown = false;
        foreach (GameObject go in MenuObjects)
        {
            go.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        PlayAgainButton.onClick -= PlayAgain;
        MainMenuButton.onClick -= GoToMainMenu;
    }
    #endregion


    /// <summary>
    /// The results are kept only on the first call, so a level is never counted twice.
    /// </summary>
    public void ShowMenu()
    {
        if (menuShown) { return; }
        menuShown = true;

        foreach (GameObject go in MenuObjects)
        {
            go.SetActive(true);
        }

        SaveResults();
    }

    private void SaveResults()
    {
        playerManager.SavePlayerRank(LevelStats.Score);

        // Load first, or the saved totals would be overwritten from zero.
        Social_Achievements.LoadAchievementStatus();
        Social_Achievements.SaveAchievementStatus();
        Social_Achievements.ReportProgress();

        // A missing balance counts as 0, as in HUD_RevivePlayer. Revives already spent are in the
        // saved value.
        PlayerPrefs.SetInt("total_score", PlayerPrefs.GetInt("total_score") + LevelStats.Score);
        PlayerPrefs.Save();
    }

    private void PlayAgain()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    private void GoToMainMenu()
    {
        Application.LoadLevel(MainMenuLevelID);
    }
}
