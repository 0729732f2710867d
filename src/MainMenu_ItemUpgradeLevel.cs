/*
 * Holds the inspector data for one upgrade tier of a shop item: four sprites, a name and
 * description, per-stat increments and a price. EnableTextures and DisableTextures toggle the
 * selection, popup and info sprites together.
 */
using UnityEngine;

[System.Serializable]
public class MainMenu_ItemUpgradeLevel
{
    public UISprite selectionTexture;
    public UISprite popupTexture;
    public UISprite equipedTexture;
    public UISprite infoTexture;
    public string UpgradeName;
    public string UpgradeDescription;
    public float[] UpgradedStats;
    public int      Price;

    public void EnableTextures()
    {
        selectionTexture.enabled = true;
        popupTexture.enabled = true;
        infoTexture.enabled = true;
    }

    public void DisableTextures()
    {
        selectionTexture.enabled = false;
        popupTexture.enabled = false;
        infoTexture.enabled = false;
    }
}
