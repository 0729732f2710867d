/*
 * Initialises Google Play billing in Awake, waits for unused assets to unload, then loads the
 * scene at hiResID if the tutorial_done preference exists, or tutorialID otherwise.
 */
using UnityEngine;
using System.Collections;

public class LoadMainMenu : MonoBehaviour
{

    public int hiResID;
    private AsyncOperation aOp;

    public int tutorialID = 13;

    private void Awake()
    {
        string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        GoogleIAB.init(key);
    }

    private IEnumerator Start()
    {
        aOp = Resources.UnloadUnusedAssets();

        while (!aOp.isDone)
        {
            yield return null;
        }

        // Tutorial_Manager sets tutorial_done when the tutorial ends, so later launches skip the
        // tutorial.
        if (PlayerPrefs.HasKey("tutorial_done"))
        {
            Application.LoadLevel(hiResID);
        }
        else
        {
            Application.LoadLevel(tutorialID);
        }

    }
}
