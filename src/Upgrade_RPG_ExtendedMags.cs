/*
 * Adds AmmoBonus to the RPG's MaxAmmo without refilling CurrentAmmo. AmmoBonus is 0 unless it is
 * set in the inspector.
 */
using UnityEngine;

public class Upgrade_RPG_ExtendedMags : MonoBehaviour, IWeaponUpgrade {

	public Weapon_RPG weaponScript;
	public int AmmoBonus;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_RPG>();
	}
	
	public void SetValues()
	{
		weaponScript.MaxAmmo += AmmoBonus;
	}
}
