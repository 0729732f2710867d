/*
 * Widens the AK's AutoAimAngle by AimAngleBonus (20 by default) on each SetValues call after
 * GetWeapon.
 */
using UnityEngine;

public class Upgrade_AK_Sight : MonoBehaviour, IWeaponUpgrade {

	public Weapon_AK weaponScript;
	
	public float AimAngleBonus = 20;
		
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_AK>();
	}
	
	public void SetValues()
	{
		weaponScript.AutoAimAngle += AimAngleBonus;
	}
}
