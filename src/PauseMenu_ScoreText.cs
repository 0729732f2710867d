/*
 * When the pause menu opens, writes LevelStats.Score into a GUIText with group separators, so
 * 12345 shows as "12,345" under an English culture.
 */
using UnityEngine;

public class PauseMenu_ScoreText : MonoBehaviour
{
    public GUIText gui;

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so it still updates while the menu object
        // is inactive.
        PauseMenu_OpenButton.onOpenPauseMenu += ShowScore;
    }

    void OnDestroy()
    {
        PauseMenu_OpenButton.onOpenPauseMenu -= ShowScore;
    }

    private void ShowScore()
    {
        int score = LevelStats.Score;
        gui.text = string.Format("{0:n0}", score);
    }

}
