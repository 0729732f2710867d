/*
 * Shows a GUITexture hitmarker for EnabledTime seconds, then lowers its alpha by 0.1 per frame
 * until it reaches zero or less, and hides it. hitmarkerEnabled stays true for the whole run, so
 * ShowHitmarker calls during a run are ignored.
 */
using UnityEngine;
using System.Collections;

public class HUD_Hitmarker : MonoBehaviour
{
    public static HUD_Hitmarker Instance;

    private GUITexture gui;
    public bool hitmarkerEnabled = false;
    public float EnabledTime = 0.5f;

    void Awake()
    {
        Instance = this;
        gui = GetComponent<GUITexture>();
    }

    public void ShowHitmarker()
    {
        if (!hitmarkerEnabled)
        {
            StartCoroutine(EnableHitmarker());
        }
    }

    IEnumerator EnableHitmarker()
    {
        gui.enabled = true;
        hitmarkerEnabled = true;
        // Adds 1 to the alpha instead of setting it, so the starting alpha depends on where the
        // previous run left it.
        gui.color += new Color(0, 0, 0, 1);
        yield return new WaitForSeconds(EnabledTime);
        while (gui.color.a > 0)
        {
            // From alpha 1 the fade takes about ten frames.
            gui.color -= new Color(0, 0, 0, 0.1f);
            yield return null;
        }
        gui.enabled = false;
        hitmarkerEnabled = false;
    }
}
