/*
 * When the pause menu opens, counts the completed goals in DailyGoalManager. It shows the
 * completed sprite only if every goal is done, and the default sprite otherwise. The bonus label
 * always shows a fixed 500.
 */
using UnityEngine;

public class PauseMenu_DailyBonus : MonoBehaviour
{
    public UILabel BonusText;
    public UISprite DefaultTexture;
    public UISprite CompletedTexture;
	void Awake ()
    {
        PauseMenu_OpenButton.onOpenPauseMenu += SetBonusDisplay;
	}

    void OnDestroy()
    {
        PauseMenu_OpenButton.onOpenPauseMenu -= SetBonusDisplay;
    }

    void SetBonusDisplay()
    {
        int _completedCount = 0;

        for (int i = 0; i < DailyGoalManager.Instance.Goals.Length; i++)
        {
            if (DailyGoalManager.Instance.Goals[i].Completed)
            {
                _completedCount ++;
            }
        }

        int bonusPrice = 500;
        // The n0 format adds group separators and no decimals: 500 gives "+500", and 1500 would
        // give "+1,500" under an English culture.
        BonusText.text = "+" + string.Format("{0:n0}", bonusPrice);

        // With zero goals, 0 >= 0 holds and the completed sprite shows.
        if (_completedCount >= DailyGoalManager.Instance.Goals.Length)
        {
            CompletedTexture.enabled = true;
            DefaultTexture.enabled = false;
            return;
        }
        else
        {
            CompletedTexture.enabled = false;
            DefaultTexture.enabled = true;
        }
    }
}
