/*
 * Raises the shotgun's MaxAmmo by BonusAmmoCount (200 by default) and refills CurrentAmmo to the
 * new maximum. GetWeapon must have cached the weapon first.
 */
using UnityEngine;

public class Upgrade_AA12_ExtendedMags : MonoBehaviour, IWeaponUpgrade {

	public Weapon_Shotgun weaponScript;
	public int BonusAmmoCount = 200;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_Shotgun>();
	}
	
	public void SetValues()
	{
		weaponScript.MaxAmmo += BonusAmmoCount;
		weaponScript.CurrentAmmo = weaponScript.MaxAmmo;
	}
}
