/*
 * Adds BucksBonus (4 by default) to the shotgun's BucksPerShot. GetWeapon must run first, and each
 * SetValues call adds again.
 */
using UnityEngine;

public class Upgrade_AA12_Buckshot : MonoBehaviour, IWeaponUpgrade {

	public Weapon_Shotgun weaponScript;
	
	public int BucksBonus = 4;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_Shotgun>();
	}
	
	public void SetValues()
	{
		weaponScript.BucksPerShot += BucksBonus;
	}
}
