/*
 * Replaces the Explosion prefab on every rocket in the RPG's Rocket collection with this upgrade's
 * Explosion. GetWeapon must run first.
 */
using UnityEngine;

public class Upgrade_RPG_Damage : MonoBehaviour, IWeaponUpgrade {

	public Weapon_RPG weaponScript;
	public GameObject Explosion;
	
	public void GetWeapon(GameObject parent)
	{
		weaponScript = parent.GetComponent<Weapon_RPG>();
	}
	
	public void SetValues()
	{
		foreach (Weapon_RPG_Rocket rocketScript in weaponScript.Rocket)
		{
			rocketScript.Explosion = Explosion;
		}
	}
}
