/*
 * Caches the UISprite on the same object in Awake, so popups and slots can find it by component
 * and toggle it.
 */
using UnityEngine;

public class MainMenu_ShopItem_Sprite : MonoBehaviour 
{
    private UISprite _sprite;

    public UISprite sprite { get { return _sprite; } }

    private void Awake()
    {
        _sprite = GetComponent<UISprite>();
    }
}
