using UnityEngine;

public class Tutorial_PlayerArmorSlot : ArmorSlot
{
    private PlayerHealth _playerHealth;

    private void Awake()
    {
        // Runs in Awake, so the player object tagged Player must already exist.
        if (_playerHealth == null)
            _playerHealth = GameObject.FindWithTag("Player").GetComponent<PlayerHealth>();

        GameObject newArmor = Instantiate(ArmorPrefab, transform.position, transform.rotation) as GameObject;
        newArmor.transform.parent = transform;
        ArmorScript = newArmor.GetComponent<PlayerArmor>();
        // ArmorScript is used here before the null check below, so an armor prefab without
        // PlayerArmor throws at this line.
        ArmorScript.ArmorBar = hudArmorBar;

        if (ArmorScript != null)
            _playerHealth.Armor = ArmorScript;
    }

    private void Start()
    {
    }
}
