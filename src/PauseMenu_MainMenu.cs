/*
 * When its button is clicked, closes the pause menu and then calls PlayerHealth.Kill(0.5f). Awake
 * uses the PauseMenu_Button on the same object if none is assigned.
 */
using UnityEngine;

public class PauseMenu_MainMenu : MonoBehaviour
{
    public PauseMenu_Button button;

	void Awake ()
    {
        if (!button)
        {
            button = GetComponent<PauseMenu_Button>();
        }
        button.onClick += GoToMainMenu;
	}

    void OnDestroy()
    {
        button.onClick -= GoToMainMenu;
    }

    void GoToMainMenu()
    {
        // Closing first runs the close listeners, including the one that restores Play and
        // timeScale 1, before Kill is called.
        PauseMenu_CloseButton.Instance.OnClosePauseMenu();
        PlayerHealth.Instance.Kill(0.5f);
    }
}
