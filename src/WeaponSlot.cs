/*
 * Loads the weapon saved for this slot. Awake picks the prefab named by the
 * "weapon_slot_<SlotID>_weapon" preference. Start spawns it as a child, links its IWeapon back to
 * this slot and applies the saved upgrade level.
 */
using UnityEngine;
using System.Collections;

public class WeaponSlot : MonoBehaviour 
{
	
	#region PUBLIC VARIABLES

	public GameObject[] WeaponPrefabs;
	public GameObject WeaponPrefab;
	
	public IWeapon Weapon;
	public WeaponAnimator Animator;
	
	public int SlotID;
		
	public GameObject weaponIconRoot;
	#endregion
	
	#region PRIVATE VARIABLES
	
	private GameObject _instance;	
	#endregion
	
	void Awake()
	{
	    foreach (GameObject weaponPrefab in WeaponPrefabs)
	    {
	        // With no matching name, WeaponPrefab keeps its inspector value; with several matches,
	        // the last one wins.
	        if (weaponPrefab.name == PlayerPrefs.GetString("weapon_slot_" + SlotID.ToString() + "_weapon"))
	        {
	            WeaponPrefab = weaponPrefab;
	        }
	    }
	}
	
	IEnumerator Start () 
	{
		if (WeaponPrefab == null)
			yield break;
		
		_instance = Instantiate(WeaponPrefab, transform.position, transform.rotation) as GameObject;
		_instance.transform.parent = transform;
		
		while (_instance == null)
	        yield return null;
		
		foreach (MonoBehaviour component in _instance.GetComponents<MonoBehaviour>())
		{
			// If several components implement IWeapon, the last one returned is used.
			if (component is IWeapon)
				Weapon = component as IWeapon;
		}
		
		Weapon.SetSlot(this);
		
		WeaponUpgradeController weaponUpgrade = _instance.GetComponent<WeaponUpgradeController>();
		if (weaponUpgrade != null) 
		{
			// GetInt returns 0 for a missing key, so a weapon never upgraded starts at level 0.
			// guiRoot is set before Init runs.
			weaponUpgrade.UpgradeLevel = PlayerPrefs.GetInt(WeaponPrefab.name + "_upgrade_level");
			Debug.Log(WeaponPrefab.name + " upgrLvl: " + weaponUpgrade.UpgradeLevel + "; t: " + Time.time, this);
			weaponUpgrade.guiRoot = weaponIconRoot;
			weaponUpgrade.Init();
		}
	}
}
