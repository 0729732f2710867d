/*
 * Applies one-shot area damage. At Start it gathers colliders within explosionRadius on
 * ExplosionLayers, plays its sound with a slightly varied pitch unless the sound manager is muted,
 * then damages one collider per frame. Damage falls off linearly from explosionDamage at the
 * centre to zero at the radius edge. The player is hurt through PlayerHealth.Instance, scaled by
 * PlayerDamageModifier; other objects get an AdjustCurrentHealth message sent up their hierarchy.
 * The object destroys itself explosionTime seconds after the last hit.
 */
using UnityEngine;
using System.Collections;

public class ExplosionSimple : MonoBehaviour
{
    public float explosionRadius = 5.0f;
    public float explosionPower = 10.0f;
    public float explosionDamage = 100.0f;
    public float explosionTime = 1.0f;
    public float PlayerDamageModifier = 0.5f;
    public LayerMask ExplosionLayers;
    public LayerMask RagdollLayers;

    private Collider[] colliders;
    private Vector3 explosionPosition;
    private Transform myTransform;

    private void Awake()
    {
        myTransform = transform;
    }

    private void Start()
    {
        explosionPosition = myTransform.position;

        // The collider set is fixed here, so objects that enter the sphere later take no damage.
        colliders = Physics.OverlapSphere(explosionPosition, explosionRadius, ExplosionLayers);

        if (audio)
        {
            if (!Audio_SoundManager.Instance.isMuted)
            {
                //Random Pitch between values of -0.2 and 0.2
                audio.pitch += Random.Range(-0.2f, 0.2f);
                audio.Play();
            }
        }

        StartCoroutine(Explode());
    }

    private IEnumerator Explode()
    {
        foreach (Collider hit in colliders)
        {
            // A collider destroyed since the overlap test is skipped; the rest still take damage.
            if (!hit)
                continue;

            Vector3 closestPoint = hit.collider.ClosestPointOnBounds(explosionPosition);
            float distance = Vector3.Distance(closestPoint, explosionPosition);

            // Example: with radius 5 and damage 100, a collider whose closest bound point is 2
            // units away takes (1 - 0.4) * 100 = 60, and one at 5 or beyond takes 0.
            float hitPoints = 1.0f - Mathf.Clamp01(distance / explosionRadius);
            hitPoints *= explosionDamage;

            if (hit.CompareTag("Player"))
            {
                // The player path takes an int, so the scaled value is truncated: 60 * 0.5 gives
                // -30.
                PlayerHealth.Instance.AdjustCurrentHealth((int)(-hitPoints * PlayerDamageModifier));
            }
            else
            {
                // DontRequireReceiver lets objects without a health handler be hit without an
                // error.
                hit.collider.SendMessageUpwards("AdjustCurrentHealth", -hitPoints, SendMessageOptions.DontRequireReceiver);
            }

            // One collider per frame spreads the cost of the hits.
            yield return null;

        }

        Destroy(gameObject, explosionTime);
    }

}
