/*
 * Finds the armor prefab whose name matches the saved "armor_slot_armor" preference, spawns it as
 * a child of this object, links it to the HUD armor bar and registers it as the player's armor.
 */
using UnityEngine;

public class ArmorSlot : MonoBehaviour 
{

	public GameObject[] ArmorPrefabs;
	public GameObject ArmorPrefab;
	
	public PlayerArmor ArmorScript;	
	public UISlider hudArmorBar;	

	void Awake()
	{
		foreach (GameObject armorPrefab in ArmorPrefabs)
        {
            if (armorPrefab.name == PlayerPrefs.GetString("armor_slot_armor"))
            {
				ArmorPrefab = armorPrefab;

				GameObject instance = Instantiate(ArmorPrefab, transform.position, transform.rotation) as GameObject;
	            instance.transform.parent = transform;	
	            ArmorScript = instance.GetComponent<PlayerArmor>();	
				if (ArmorScript != null)
					ArmorScript.ArmorBar = hudArmorBar;
			}

			if (ArmorScript != null)
            {
                PlayerHealth.Instance.Armor = ArmorScript;
            }
        }
	}
}
