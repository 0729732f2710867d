/*
 * Hides every icon in weaponIcons, then enables activeIcon, so it ends up shown even if it is in
 * that array.
 */
using UnityEngine;

public class WeaponHUDInfo : MonoBehaviour 
{	
	public UISprite[] weaponIcons;
	public UISprite activeIcon;
	
	public void ShowIcon()
	{
		foreach (UISprite icon in weaponIcons)
	        icon.enabled = false;
	
	    activeIcon.enabled = true;
	}
}
