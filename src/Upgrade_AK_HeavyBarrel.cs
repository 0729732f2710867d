/*
 * Raises the AK's damage bounds by 5 and 10 and its hit force bounds by 15 and 30, e.g. MinDamage
 * 20 and MaxDamage 30 become 25 and 40. GetWeapon must run first.
 */
using UnityEngine;

public class Upgrade_AK_HeavyBarrel : MonoBehaviour, IWeaponUpgrade {

	public Weapon_AK weaponScript;
	
	public int MaxDamageBonus = 10;
	public int MinDamageBonus = 5;
	public float MaxForceBonus = 30;
	public float MinForceBonus = 15;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_AK>();
	}
	
	public void SetValues()
	{
		weaponScript.MaxDamage += MaxDamageBonus;
		weaponScript.MinDamage += MinDamageBonus;
		weaponScript.MaxHitForce += MaxForceBonus;
		weaponScript.MinHitForce += MinForceBonus;
	}
}
