/// <summary>
/// An enemy weapon; the enemy's controller fires it through EnemyController.ActiveWeapon.
/// </summary>
public interface IEnemyWeapon
{
    float FireRate { get; }
    float AttackRange { get; }
    string ShootAnimationName { get; }
    bool IsReloading { get; }
    EnemyController ControllerScript { get; }

    void FireWeapon();
    void ResetSpread();
    void SelectWeapon();
}
