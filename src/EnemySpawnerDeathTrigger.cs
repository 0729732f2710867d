/*
 * Kills an enemy that enters this trigger by taking away its full MaxHealth, unless it is still in
 * the Spawn state; the enemy is found in EnemyManager's list by its GameObject.
 */
using UnityEngine;

public class EnemySpawnerDeathTrigger : MonoBehaviour
{
    private void Start()
    {
    
    }

    void OnTriggerEnter(Collider other)
    {
        if(!other.CompareTag("Enemy"))
            return;

        // Walks an array copy of EnemyList so that changes to the list during the loop cannot
        // break the iteration.
        foreach(IEnemy enemy in EnemyManager.Instance.EnemyList.ToArray())
        {
            if(enemy.GameObj == other.gameObject)
            {
                if(enemy.ControllerScript.State != EnemyController.EnemyState.Spawn)
                    enemy.HealthScript.AdjustCurrentHealth(-enemy.HealthScript.MaxHealth);
            }
        }
    }
	
}
