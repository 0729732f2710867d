// Stand-in for UnityEngine's Rigidbody, ForceMode and Collision: a point mass that Physics.Step moves by its
// velocity (and gravity); forces change the velocity; no rotation, no collision response.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        bool kinematic;
        internal Vector3 pendingAcceleration; // from Force/Acceleration, applied over the next physics step
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get { return kinematic; } set { kinematic = value; if (value) pendingAcceleration = Vector3.zero; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (kinematic) return;
            float m = mass > 0 ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / m; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }

        // Pushes away from the explosion point (lowered by upwardsModifier), fading linearly to nothing at radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 pos = transform.position, from = explosionPosition - Vector3.up * upwardsModifier;
            float dist = Vector3.Distance(pos, explosionPosition);
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float scale = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = pos - from;
            AddForce((dir.sqrMagnitude > 1e-10f ? dir.normalized : Vector3.up) * explosionForce * scale, mode);
        }
    }

    /// <summary>
    /// Has no contact points, unlike Unity's Collision, which also lists contacts. Only collider,
    /// rigidbody and relativeVelocity are filled, by Physics.Step.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
}
