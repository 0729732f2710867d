/*
 * Scatters the pieces of a broken bullseye with a random force and radius each time the object is
 * enabled, then destroys the object DestroyDelay seconds after it starts.
 */
using UnityEngine;

public class DestroyedBullseye : MonoBehaviour
{
    public Rigidbody[] Bodies;
    /// <summary>
    /// Force and Radius hold the min and max for Random.Range, so the defaults give forces of 200
    /// to 500 and radii of 40 to 60.
    /// </summary>
    public Vector2 Force = new Vector2(200, 500);
    public Vector2 Radius = new Vector2(40, 60);
    public float DestroyDelay = 3;

    private void Start()
    {
        // The check keeps a second Kill from being scheduled.
        if (!IsInvoking("Kill"))
            Invoke("Kill", DestroyDelay);
    }

    private void OnEnable()
    {
        foreach (Rigidbody body in Bodies)
        {
            body.AddExplosionForce(Random.Range(Force.x, Force.y), transform.position, Random.Range(Radius.x, Radius.y));
        }
    }

    private void Kill()
    {
        Destroy(gameObject);
    }
}
