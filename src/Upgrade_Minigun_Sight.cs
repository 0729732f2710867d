/*
 * Widens the minigun's AutoAimAngle by AimAngleBonus (20 by default) on each SetValues call, once
 * GetWeapon has cached the weapon.
 */
using UnityEngine;

public class Upgrade_Minigun_Sight : MonoBehaviour, IWeaponUpgrade {

	public Weapon_Minigun weaponScript;
	
	public float AimAngleBonus = 20;
		
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_Minigun>();
	}
	
	public void SetValues()
	{
		weaponScript.AutoAimAngle += AimAngleBonus;
	}
}
