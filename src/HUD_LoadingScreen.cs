/*
 * Holds the game paused while a loading screen is shown and dismisses it on the first input. On
 * desktop that is a mouse release, and on other devices a touch that begins. Until then, each
 * Update forces Pause state and timeScale 0. Dismissing destroys the screen, unloads unused assets
 * and restores Play at timeScale 1.
 */
using UnityEngine;

public class HUD_LoadingScreen : MonoBehaviour
{
    private bool debug_MouseEnabled = false;

	void Awake ()
    {
        // Frees assets left unreferenced by the previous scene while the loading screen is up.
        Resources.UnloadUnusedAssets();
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            debug_MouseEnabled = true;
        }
        else
        {
            debug_MouseEnabled = false;
        }
	}

	/// <summary>
	/// Update runs every frame even at timeScale 0, which lets this screen keep the pause in place.
	/// </summary>
	void Update ()
    {
        if (PlayerManager.State != GameState.Pause)
        {
            PlayerManager.State = GameState.Pause;
            Time.timeScale = 0f;
        }

        if (debug_MouseEnabled)
        {
            // Reacts to the button release, not the press.
            if (Input.GetMouseButtonUp(0))
            {
                Destroy(gameObject);
                Resources.UnloadUnusedAssets();
                PlayerManager.State = GameState.Play;
                Time.timeScale = 1f;
            }
        }
        else
        {
            // Several touches beginning in the same frame each run the block; Destroy completes at
            // the end of the frame, so the repeats only rewrite the same state.
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    Destroy(gameObject);
                    Resources.UnloadUnusedAssets();
                    PlayerManager.State = GameState.Play;
                    Time.timeScale = 1f;
                }
            }
        }
	}
}
