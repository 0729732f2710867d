using UnityEngine;

/// <summary>
/// One upgrade of a weapon, applied by WeaponUpgradeController.
/// </summary>
public interface IWeaponUpgrade
{
    void GetWeapon(GameObject parent);
    void SetValues();
}
