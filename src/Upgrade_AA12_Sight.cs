/*
 * Widens the shotgun's AutoAimAngle by AimAngleBonus (20 by default) on each SetValues call, once
 * GetWeapon has cached the weapon.
 */
using UnityEngine;

public class Upgrade_AA12_Sight : MonoBehaviour, IWeaponUpgrade {

	public Weapon_Shotgun weaponScript;
	
	public float AimAngleBonus = 20;
		
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_Shotgun>();
	}
	
	public void SetValues()
	{
		weaponScript.AutoAimAngle += AimAngleBonus;
	}
}
