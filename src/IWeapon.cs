/// <summary>
/// A player weapon, found on the prefab that WeaponSlot spawns.
/// </summary>
public interface IWeapon
{
    float FireRate { get; }
    bool IsShooting { get; set; }
    /// <summary>
    /// The width of the auto-aim cone in degrees.
    /// </summary>
    float AimAngle { get; }

    void Fire();
    void OnSwitchWeapon();
    void SetSlot(WeaponSlot slot);
    WeaponAnimator GetAnimator();
    void OnAmmoPickup(float count);
}
