/*
 * Lowers the shotgun's spread by subtracting fixed vectors, e.g. a NormalSpread of (0.1, 0.05)
 * becomes (0.04, 0.02). Each SetValues call subtracts again, and GetWeapon must run first.
 */
using UnityEngine;

public class Upgrade_AA12_Foregrip : MonoBehaviour, IWeaponUpgrade {

	public Weapon_Shotgun weaponScript;
	
	public Vector2 NormalSpreadBonus = new Vector2(0.06f, 0.03f);
	public Vector2 AimSpreadBonus = new Vector2(0.03f, 0.01f);
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_Shotgun>();
	}
	
	public void SetValues()
	{
		weaponScript.NormalSpread -= NormalSpreadBonus;
		weaponScript.AimSpread -= AimSpreadBonus;
	}
}
