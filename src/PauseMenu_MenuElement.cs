/*
 * A pause-menu piece that activates when the menu opens and deactivates DisableDelay seconds after
 * it closes.
 */
using UnityEngine;
using System.Collections;

public class PauseMenu_MenuElement : MonoBehaviour
{
    public float DisableDelay;
    public string openTweenName = "onOpen";
    public string closeTweenName = "onClose";

    void Awake()
    {
        // Subscribing in Awake keeps it listening while inactive, which OnOpen needs to reactivate
        // it; the object must have been active once for Awake to run.
        PauseMenu_OpenButton.onOpenPauseMenu += OnOpen;
        PauseMenu_CloseButton.onClosePauseMenu += OnClose;
    }

    void OnDestroy()
    {
        PauseMenu_OpenButton.onOpenPauseMenu -= OnOpen;
        PauseMenu_CloseButton.onClosePauseMenu -= OnClose;
    }

    void OnOpen()
    {
        gameObject.SetActive(true);
        StartCoroutine(PlayOpenTween());
    }

    void OnClose()
    {
        // Invoke counts scaled time, so the delay only passes while timeScale is above zero.
        Invoke("DisableElement", DisableDelay);
    }

    IEnumerator PlayOpenTween()
    {
        // Waits one frame and ends.
        yield return null;
    }

    void DisableElement()
    {
        gameObject.SetActive(false);
    }
}
