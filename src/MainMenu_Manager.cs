using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The main menu: which screen is shown and the player's balance.
/// </summary>
public class MainMenu_Manager : MonoBehaviour
{
    public enum MenuState
    {
        Main,
        LevelSelect,
        Store
    }

    #region Events
    public event EventHandler onScoreChanged;
    #endregion


    #region Propeties
    public static MainMenu_Manager Instance;
    /// <summary>
    /// Every menu button adds itself in its Start; the list is made anew each time the menu loads,
    /// so buttons of an earlier visit are not kept.
    /// </summary>
    public static List<IControlClickable> clickableControls;

    public MenuState ActiveState { get { return activeState; } }
    public MainMenu_Screen ActiveScreen { get; set; }
    public int TotalScore { get; set; }
    #endregion


    #region Fields
    public MainMenu_Screen[] Screens;
    public MenuState StartState = MenuState.Main;

    private MenuState activeState;
    #endregion


    #region MonoBehaviour Methods
    private void Awake()
    {
        Instance = this;
        clickableControls = new List<IControlClickable>();

        // MainMenu_ScoreText sets the balance again in its Start; this keeps it right for anything
        // that changes it before that.
        if (PlayerPrefs.HasKey("total_score")) { TotalScore = PlayerPrefs.GetInt("total_score"); }
    }

    private void Start()
    {
        ChangeState(StartState);
    }
    #endregion


    /// <summary>
    /// The other screens are hidden first, then the screen of the new state is shown and becomes
    /// ActiveScreen.
    /// </summary>
    public void ChangeState(MenuState state)
    {
        activeState = state;

        foreach (MainMenu_Screen screen in Screens)
        {
            if (screen.state != state) { screen.DisableScreen(); }
        }

        foreach (MainMenu_Screen screen in Screens)
        {
            if (screen.state == state) { screen.EnableScreen(); }
        }
    }

    /// <summary>
    /// Adds delta (negative to spend) and tells the listeners. It does not save: the callers write
    /// "total_score" themselves.
    /// </summary>
    public void ChangeTotalScore(int delta)
    {
        TotalScore += delta;

        if (onScoreChanged != null) { onScoreChanged(); }
    }
}
