/*
 * Zeroes SineAmount on each rocket of the parent's Weapon_RPG; GetWeapon must be called before
 * SetValues.
 */
using UnityEngine;

public class Upgrade_RPG_Stabilizer : MonoBehaviour, IWeaponUpgrade
{
	public Weapon_RPG weaponScript;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_RPG>();
	}
	
	public void SetValues()
	{
		foreach(Weapon_RPG_Rocket rocket in weaponScript.Rocket)
		{
			rocket.SineAmount = 0;
		}
	}
}
