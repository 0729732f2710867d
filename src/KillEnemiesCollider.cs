/*
 * Gives an enemy that enters this trigger damage equal to its MaxHealth, unless it is still
 * spawning, and finds it in EnemyManager's list by comparing the enemy's own collider with the one
 * that entered.
 */
using UnityEngine;

public class KillEnemiesCollider : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Enemy"))
            return;

        foreach (IEnemy enemy in EnemyManager.Instance.EnemyList.ToArray())
        {
            // Null entries in the copied list are skipped before their GameObj is read.
            if (enemy == null)
                continue;

            if (enemy.GameObj.collider == other)
            {
                if (enemy.ControllerScript.State != EnemyController.EnemyState.Spawn)
                    enemy.HealthScript.AdjustCurrentHealth(-enemy.HealthScript.MaxHealth);
            }
        }
    }
}
