/*
 * Shows LevelStats.Score in a UILabel. SetScore is public and reachable through the static
 * Instance, so the label can be refreshed after a score change.
 */
using UnityEngine;

public class HUD_ScoreText : MonoBehaviour
{
	private static HUD_ScoreText _instance;
	public UILabel gui;

	public static HUD_ScoreText Instance {
		get {
			return _instance;
		}
	}

	void Awake ()
	{
		_instance = this;
		if (!gui)
			gui = GetComponent<UILabel> ();
	}

	void Start ()
	{
        SetScore();
	}

	public void SetScore ()
	{
		// Pads to six digits: 1234 shows as "001234", and longer scores print in full.
		gui.text = string.Format ("{0:000000}", LevelStats.Score);
	}
}
