using UnityEngine;

/// <summary>
/// An enemy as listed in EnemyManager.EnemyList.
/// </summary>
public interface IEnemy
{
    GameObject GameObj { get; }
    EnemyHealth HealthScript { get; }
    EnemyController ControllerScript { get; }
}
