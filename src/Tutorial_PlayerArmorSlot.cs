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
        // An armor prefab without PlayerArmor gets no bar and leaves the player's armor as it was.
        if (ArmorScript != null)
        {
            ArmorScript.ArmorBar = hudArmorBar;
            _playerHealth.Armor = ArmorScript;
        }
    }

    private void Start()
    {
    }
}
