/// <summary>
/// Spawns the slot's weapon prefab as a child at the slot's position and rotation when Start runs,
/// binds its IWeapon component to this slot, then configures any upgrade controller on it.
/// </summary>
public class Tutorial_PlayerWeaponSlot : WeaponSlot
{
    private UnityEngine.GameObject _instance;
    /// <summary>
    /// Copied into the spawned weapon's upgrade controller as its UpgradeLevel.
    /// </summary>
    public int weaponUpgradeLevel = 4;

    private void Awake()
    {
    }

    private System.Collections.IEnumerator Start()
    {
        // With no prefab assigned, Start ends without spawning anything.
        if (WeaponPrefab == null)
        {
            yield break;
        }

        _instance = UnityEngine.Object.Instantiate(WeaponPrefab, transform.position, transform.rotation) as UnityEngine.GameObject;
        _instance.transform.parent = transform;
                
        while (_instance == null)
        {
            yield return null;
        }

        // If several components implement IWeapon, the last one enumerated is the one kept.
        foreach (UnityEngine.MonoBehaviour component in _instance.GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (component is IWeapon)
            {
                Weapon = component as IWeapon;
            }
        }

        Weapon.SetSlot(this);
        
        WeaponUpgradeController weaponUpgrade = _instance.GetComponent<WeaponUpgradeController>();
        if (weaponUpgrade != null)
        {
            // Level and icon root are set before Init is called.
            weaponUpgrade.UpgradeLevel = weaponUpgradeLevel;
            weaponUpgrade.guiRoot = weaponIconRoot;
            weaponUpgrade.Init();
        }
    }
}
