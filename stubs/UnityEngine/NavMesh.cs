// Stand-in for UnityEngine's NavMeshAgent, NavMesh, NavMeshHit, NavMeshPathStatus and ObstacleAvoidanceType:
// there is no navigation mesh; the whole ground is walkable and an agent walks straight to its destination.
using System;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every point is on the mesh: the answer is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    // Each frame (EngineTick) an enabled agent with a destination walks on the horizontal plane straight towards
    // it at speed (moving the transform if updatePosition), stops within stoppingDistance, and turns at once to
    // face its way (if updateRotation). Stop() halts it until the next SetDestination; disabling it drops its path.
    // What it moves stays on the ground below it (a collider's top, or y = 0 where there is none), as on a mesh.
    public class NavMeshAgent : Behaviour
    {
        bool hasPath, stopped;
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; set; }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }

        public float remainingDistance { get { return hasPath ? Flat(destination - transform.position).magnitude : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            destination = target; hasPath = true; stopped = false;
            return true;
        }

        public void Stop() { stopped = true; velocity = Vector3.zero; }

        public void Move(Vector3 offset)
        {
            if (isActiveAndEnabled && updatePosition) Place(transform.position + offset);
        }

        void Place(Vector3 p)
        {
            p.y = Physics.GroundBelow(new Vector3(p.x, MathF.Max(p.y, transform.position.y) + 0.3f, p.z), transform.root);
            transform.position = p;
        }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

        protected internal override void EngineTick(float dt)
        {
            if (!enabled) hasPath = false; // a disabled agent loses its path, as in Unity
            if (!isActiveAndEnabled || !hasPath || stopped || dt <= 0f) { velocity = Vector3.zero; return; }
            Vector3 to = Flat(destination - transform.position);
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f) { velocity = Vector3.zero; return; }
            Vector3 dir = to / dist;
            float step = MathF.Min(speed * dt, dist - stoppingDistance);
            velocity = dir * (step / dt);
            if (updatePosition) Place(transform.position + dir * step);
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
