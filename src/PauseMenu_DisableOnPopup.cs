/*
 * Deactivates the listed GameObjects while the pause menu is open and reactivates them when it
 * closes, driven by the two static pause events.
 */
using UnityEngine;

public class PauseMenu_DisableOnPopup : MonoBehaviour
{
    public GameObject[] guiAnchors;
    private bool _isEnabled = false;

	void Awake ()
    {
	
	}

    void Start()
    {
        // Subscribing in Start means the close event raised in PauseMenu_CloseButton.Start reaches
        // this object only if this Start runs first.
        PauseMenu_OpenButton.onOpenPauseMenu += DisableAnchors;
        PauseMenu_CloseButton.onClosePauseMenu += EnableAnchors;
    }

    void OnDestroy()
    {
        // Static events keep a reference to the handler, so unsubscribing stops calls into a
        // destroyed object.
        PauseMenu_OpenButton.onOpenPauseMenu -= DisableAnchors;
        PauseMenu_CloseButton.onClosePauseMenu -= EnableAnchors;
    }

    void EnableAnchors()
    {
        foreach (GameObject anchor in guiAnchors)
        {
            anchor.SetActive(true);
        }  
    }

    void DisableAnchors()
    {
        foreach (GameObject anchor in guiAnchors)
        {
            anchor.SetActive(false);
        }
    }
}
