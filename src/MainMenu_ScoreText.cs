/*
 * Shows the player's total score in a label. Start loads the saved score, or seeds and saves
 * ScoreOnFirstLoad on the first run, then pushes it into the manager. After that it redraws from
 * the manager's TotalScore whenever the manager raises onScoreChanged.
 */
using UnityEngine;

public class MainMenu_ScoreText : MonoBehaviour
{
    public UILabel gui;
    public int ScoreOnFirstLoad = 5000;

    private void Awake()
	{
		
	}
		
	private void OnDestroy()
	{
		MainMenu_Manager.Instance.onScoreChanged -= ChangeScoreText;
	}
	
	private void Start()
	{
	    SetScoreText();
        MainMenu_Manager.Instance.onScoreChanged += ChangeScoreText;
	}


    public void SetScoreText()
    {
        int score = 0;
        if (PlayerPrefs.HasKey("total_score"))
        {
            score = PlayerPrefs.GetInt("total_score");
        } 
        else 
        {
            // Only runs when no "total_score" key exists yet, so the default is written once and
            // later runs read the saved value.
            score = ScoreOnFirstLoad;
            PlayerPrefs.SetInt("total_score", score);
            PlayerPrefs.Save();
        }

        // The n0 format adds group separators with no decimals, for example 5000 shows as "5,000"
        // under an English culture.
        gui.text = string.Format("{0:n0}", score);


        MainMenu_Manager.Instance.TotalScore = score;
    }

    private void ChangeScoreText()
    {
        gui.text = string.Format("{0:n0}", MainMenu_Manager.Instance.TotalScore);
    }
}
