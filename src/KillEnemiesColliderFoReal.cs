/*
 * On a solid collision with an Enemy-tagged collider, sends it a very large negative health
 * adjustment, then stops any further collision between the two.
 */
using UnityEngine;

public class KillEnemiesColliderFoReal : MonoBehaviour {

	void OnCollisionEnter(Collision hit)
    {
        if (hit.collider.CompareTag("Enemy"))
        {
            hit.collider.SendMessage("AdjustCurrentHealth", -100000, SendMessageOptions.DontRequireReceiver);
            Physics.IgnoreCollision(collider, hit.collider);
        }
    }
}
