/*
 * Adds FireRateBonus to the parent Weapon_RPG's RateOfFire and multiplies each rocket's Speed by
 * RocketSpeedMod; GetWeapon must run before SetValues.
 */
using UnityEngine;

public class Upgrade_RPG_Trigger : MonoBehaviour, IWeaponUpgrade
{
	public Weapon_RPG weaponScript;
	
	public float RocketSpeedMod = 2;
	public int FireRateBonus = 50;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_RPG>();
	}
	
	public void SetValues()
	{
		weaponScript.RateOfFire += FireRateBonus;
		
		foreach(Weapon_RPG_Rocket rocket in weaponScript.Rocket)
		{
			rocket.Speed *= RocketSpeedMod;
		}
	}
}
