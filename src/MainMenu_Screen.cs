/*
 * Groups the GameObjects of one menu screen, tied to a menu state, and shows or hides them
 * together. Enabling also registers this screen as the manager's ActiveScreen. The active flag
 * follows only the last element's activeInHierarchy, so if an inactive parent keeps that element
 * hidden, the flag stays false.
 */
using UnityEngine;

[System.Serializable]
public class MainMenu_Screen
{
    public MainMenu_Manager.MenuState state;
    public GameObject[] screenElements;
    private bool _screenActive = false;

    public bool ScreenActive 
    { 
        get 
        { 
            return _screenActive; 
        } 
        set 
        { 
            _screenActive = value; 
        }
    }

    public void EnableScreen()
    {
        MainMenu_Manager.Instance.ActiveScreen = this;

        foreach (var item in screenElements)
        {
            item.SetActive(true);
        }

        // The array needs at least one element, because indexing Length-1 on an empty array
        // throws.
        if (screenElements[screenElements.Length-1].activeInHierarchy)
        {
            _screenActive = true;
        }
    }

    public void DisableScreen()
    {
        foreach (var item in screenElements)
        {
            item.SetActive(false);
        }

        if (!screenElements[screenElements.Length-1].activeInHierarchy)
        {
            _screenActive = false;
        }
    }

    private void SetActiveScreen()
    {
        if (MainMenu_Manager.Instance.ActiveState == state)
        {
            if (!_screenActive)
            {
                EnableScreen();
            }
        } 
        else 
        {
            if (_screenActive)
            {
                DisableScreen();
            }
        }
    }
}
