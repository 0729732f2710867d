/*
 * When the linked button is clicked, loads the scene at build index levelToLoad. The click handler
 * is attached only while this component is enabled.
 */
using UnityEngine;

public class MainMenu_SelectableLevel : MonoBehaviour
{
    public MainMenu_Button button;
    public int levelToLoad = 999;


	private void OnEnable()
	{
		button.onClick += ChangeLevel;
	}
	
	private void OnDisable()
	{
		button.onClick -= ChangeLevel;
	}
	
	private void ChangeLevel()
	{
        Application.LoadLevel(levelToLoad);
	}
}
