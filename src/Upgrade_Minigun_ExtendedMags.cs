/*
 * Raises the minigun's MaxAmmo by BonusAmmoCount (200 by default) and refills CurrentAmmo to the
 * new maximum. GetWeapon must cache the weapon first.
 */
using UnityEngine;

public class Upgrade_Minigun_ExtendedMags : MonoBehaviour, IWeaponUpgrade {

	public Weapon_Minigun weaponScript;
	public int BonusAmmoCount = 200;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_Minigun>();
	}
	
	public void SetValues()
	{
		weaponScript.MaxAmmo += BonusAmmoCount;
		weaponScript.CurrentAmmo = weaponScript.MaxAmmo;
	}
}
