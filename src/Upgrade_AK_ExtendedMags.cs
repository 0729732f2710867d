/*
 * Raises the AK's MaxAmmo by BonusAmmoCount (200 by default) and refills CurrentAmmo to that
 * maximum. GetWeapon must run first.
 */
using UnityEngine;

public class Upgrade_AK_ExtendedMags : MonoBehaviour, IWeaponUpgrade {

	public Weapon_AK weaponScript;
	public int BonusAmmoCount = 200;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_AK>();
	}
	
	public void SetValues()
	{
		weaponScript.MaxAmmo += BonusAmmoCount;
		weaponScript.CurrentAmmo = weaponScript.MaxAmmo;
	}
}
