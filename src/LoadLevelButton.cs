/*
 * A GUITexture button that loads the scene with build index LevelToLoad when a press lands on it.
 * On desktop that is a mouse press, and on other devices a touch that begins on it. On touch
 * devices, a press also tints the button with DownColor. The colour returns to the one captured in
 * Awake when any touch ends or is cancelled.
 */
using UnityEngine;

public class LoadLevelButton : MonoBehaviour
{
    public int LevelToLoad;
    public Color DownColor;
    private Color originalColor;

    private bool debug_MouseEnabled = false;

    public GUITexture GUI
    {
        get
        {
            return gui;
        }
        set
        {
            gui = value;
        }
    }

    private GUITexture gui;

    void Awake()
    {
        gui = GetComponent<GUITexture>();
        originalColor = gui.color;

        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            debug_MouseEnabled = true;
        }
        else
        {
            debug_MouseEnabled = false;
        }
    }

    void Start()
    {

    }

    void Update()
    {
        if (debug_MouseEnabled)
        {
            // Reacts on the press frame, unlike the loading screen, which waits for the release.
            if (Input.GetMouseButtonDown(0) && gui.HitTest(Input.mousePosition))
            {
                Application.LoadLevel(LevelToLoad);
            }
        }
        else
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began && gui.HitTest(touch.position))
                {
                    // Application.LoadLevel completes at the end of the frame, so the tint set
                    // after it still applies.
                    Application.LoadLevel(LevelToLoad);
                    gui.color = DownColor;
                }

                // Any touch ending anywhere restores the colour, not only one that started on the
                // button.
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    gui.color = originalColor;
                }
            }
        }
    }
}
