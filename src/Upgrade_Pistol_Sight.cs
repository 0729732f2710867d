/*
 * Widens the pistol's AutoAimAngle by AimAngleBonus (20 by default) on each SetValues call, once
 * GetWeapon has cached the weapon.
 */
using UnityEngine;

public class Upgrade_Pistol_Sight : MonoBehaviour, IWeaponUpgrade {

	public Weapon_Pistol weaponScript;
	
	public float AimAngleBonus = 20;
		
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_Pistol>();
	}
	
	public void SetValues()
	{
		weaponScript.AutoAimAngle += AimAngleBonus;
	}
}
