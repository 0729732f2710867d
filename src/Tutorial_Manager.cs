/*
 * Shows the tutorial's end popup with its own camera in place of the main one. When the popup
 * button is clicked, it records tutorial_done in PlayerPrefs, saves it and loads the scene at
 * menuLoaderID. The click handler is added in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class Tutorial_Manager : MonoBehaviour {

    public GameObject popupPanel;
    public HUD_IngameButton button;
    public Camera cutsceneCamera;

    public int menuLoaderID;

    private void Awake()
    {
        button.onClick += LoadMainMenu;
    }

    private void Start()
    {
        popupPanel.SetActive(false);
        cutsceneCamera.enabled = false;
    }

    private void OnDestroy()
    {
        button.onClick -= LoadMainMenu;
    }

    public void ShowPopup()
    {
        popupPanel.SetActive(true);
        cutsceneCamera.enabled = true;
        Camera.main.enabled = false;
    }

    private void LoadMainMenu()
    {
        popupPanel.SetActive(false);
        // LoadMainMenu checks this key to skip the tutorial on later starts.
        PlayerPrefs.SetInt("tutorial_done", 1);
        PlayerPrefs.Save();
        Application.LoadLevel(menuLoaderID);
    }
}
