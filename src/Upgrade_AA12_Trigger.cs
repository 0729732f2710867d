/*
 * Adds FireRateBonus (100 by default) to the shotgun's RateOfFire each time SetValues runs after
 * GetWeapon.
 */
using UnityEngine;

public class Upgrade_AA12_Trigger : MonoBehaviour, IWeaponUpgrade {

	public Weapon_Shotgun weaponScript;

	public int FireRateBonus = 100;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_Shotgun>();
	}
	
	public void SetValues()
	{
		weaponScript.RateOfFire += FireRateBonus;
	}
}
