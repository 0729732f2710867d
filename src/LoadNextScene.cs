/*
 * Frees unused assets on wake, then on the first Update loads the scene whose build index follows
 * the current one.
 */
using UnityEngine;

public class LoadNextScene : MonoBehaviour
{
    private void Awake()
    {
        Resources.UnloadUnusedAssets();
    }

    private void Update()
    {
        int i = Application.loadedLevel;
        i++;
        Application.LoadLevel(i);
    }
}
