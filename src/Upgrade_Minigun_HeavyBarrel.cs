/*
 * Raises the minigun's damage bounds by 5 and 10 and its hit force bounds by 15 and 30, e.g.
 * MinHitForce 20 and MaxHitForce 40 become 35 and 70. GetWeapon must run first.
 */
using UnityEngine;

public class Upgrade_Minigun_HeavyBarrel : MonoBehaviour, IWeaponUpgrade {

	public Weapon_Minigun weaponScript;
	
	public int MaxDamageBonus = 10;
	public int MinDamageBonus = 5;
	public float MaxForceBonus = 30;
	public float MinForceBonus = 15;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_Minigun>();
	}
	
	public void SetValues()
	{
		weaponScript.MaxDamage += MaxDamageBonus;
		weaponScript.MinDamage += MinDamageBonus;
		weaponScript.MaxHitForce += MaxForceBonus;
		weaponScript.MinHitForce += MinForceBonus;
	}
}
