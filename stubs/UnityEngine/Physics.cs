// Stand-in for UnityEngine's Physics and RaycastHit: ray, line and sphere queries against the stand-in colliders
// (a bit per layer in masks, nearest hit first, triggers hit as in Unity 4; inactive objects and disabled
// colliders are skipped), and the physics step of EngineLoop.Frame: rigidbodies move, then OnCollisionEnter and
// OnTriggerEnter/OnTriggerExit messages are sent.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Holds no texture coordinate, triangle index or barycentric fields, unlike Unity's
    /// RaycastHit; only the point, normal, distance and collider that Cast sets are filled.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
        static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = DefaultGravity;

        // Unordered collider pairs, compared by reference.
        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q)
            {
                return (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)) || (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));
            }
            public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
        }
        static readonly PairComparer Pairs = new PairComparer();
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(Pairs);
        static List<(Collider, Collider)> triggers = new List<(Collider, Collider)>(); // in the order they began
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>(Pairs);

        static Physics()
        {
            EngineLoop.Resetting += () => { ignored.Clear(); triggers.Clear(); contacts.Clear(); gravity = DefaultGravity; };
        }

        static List<Collider> LiveColliders()
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in EngineLoop.Objects.ToArray())
                if (go != null && go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>()) if (c.Live) all.Add(c);
            return all;
        }

        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Transform skipRoot, bool hitTriggers, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f) return false;
            Vector3 d = direction.normalized;
            float best = maxDistance; bool found = false;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (!hitTriggers && c.isTrigger)) continue;
                if (skipRoot != null && c.transform.root == skipRoot) continue;
                float t; Vector3 n;
                if (c.RayHit(origin, d, out t, out n) && t <= best)
                {
                    best = t; found = true;
                    hit = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit; return Cast(ray.origin, ray.direction, maxDistance, layerMask, null, true, out hit);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, null, true, out hitInfo);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, maxDistance, layerMask, null, true, out hitInfo);
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit; return Cast(start, end - start, (end - start).magnitude, layerMask, null, true, out hit);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && (c.CoreClosest(position) - position).magnitude <= radius + c.CoreRadius) found.Add(c);
            return found.ToArray();
        }

        /// <summary>
        /// Only ever adds a pair: there is no ignore flag to clear it again, unlike Unity's
        /// IgnoreCollision(collider1, collider2, ignore). A pair stays ignored, in either order,
        /// until EngineLoop resets.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2) { ignored.Add((collider1, collider2)); }

        // Height of the top of the nearest non-trigger collider straight below p (outside the hierarchy of skipRoot), or 0.
        internal static float GroundBelow(Vector3 p, Transform skipRoot)
        {
            RaycastHit hit;
            return Cast(p, Vector3.down, float.PositiveInfinity, AllLayers, skipRoot, false, out hit) ? hit.point.y : 0f;
        }

        // Two shapes touch when their cores come within the sum of their radii; the closest points are found by
        // projecting back and forth between the two convex cores.
        static bool Touch(Collider a, Collider b)
        {
            Vector3 alo, ahi, blo, bhi; a.Extent(out alo, out ahi); b.Extent(out blo, out bhi);
            const float eps = 1e-3f;
            if (alo.x > bhi.x + eps || blo.x > ahi.x + eps || alo.y > bhi.y + eps || blo.y > ahi.y + eps || alo.z > bhi.z + eps || blo.z > ahi.z + eps) return false;
            Vector3 p = (alo + ahi) * 0.5f, q = b.CoreClosest(p);
            for (int i = 0; i < 16; i++) { p = a.CoreClosest(q); q = b.CoreClosest(p); }
            return (p - q).magnitude <= a.CoreRadius + b.CoreRadius + eps;
        }

        static void Send(Collider to, string message, object arg)
        {
            if (to == null) return;
            GameObject go = to.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != go && rb.gameObject != null) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static bool Moves(Collider c) { return c is CharacterController || c.attachedRigidbody != null || c.GetComponent<CharacterController>() != null; }

        internal static void Step(float dt)
        {
            // 1. Non-kinematic bodies: gravity and forces change the velocity, the velocity moves the body. A body
            // falling onto the top of a collider below it (or onto y = 0 where there is none) comes to rest there.
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in EngineLoop.Objects.ToArray())
                if (go != null && go.activeInHierarchy)
                    foreach (Rigidbody rb in go.GetComponents<Rigidbody>()) if (!rb.isKinematic) bodies.Add(rb);
            foreach (Rigidbody rb in bodies)
            {
                if (dt <= 0) break;
                Vector3 v = rb.velocity + rb.pendingAcceleration * dt + (rb.useGravity ? gravity * dt : Vector3.zero);
                rb.pendingAcceleration = Vector3.zero;
                Vector3 before = rb.transform.position;
                float lowBefore = Lowest(rb);
                rb.transform.position = before + v * dt;
                float lowAfter = Lowest(rb);
                if (lowAfter < lowBefore)
                {
                    Vector3 p = rb.transform.position;
                    float ground = GroundBelow(new Vector3(p.x, lowBefore + 0.05f, p.z), rb.transform.root);
                    if (lowBefore >= ground - 1e-3f && lowAfter < ground) { rb.transform.position = p + Vector3.up * (ground - lowAfter); v = Vector3.zero; }
                }
                rb.velocity = v;
            }

            List<Collider> all = LiveColliders();

            // 2. Collisions: a non-kinematic body's solid collider touching another solid collider outside its hierarchy.
            HashSet<(Collider, Collider)> nowContacts = new HashSet<(Collider, Collider)>(Pairs);
            List<(Collider, Collider)> enters = new List<(Collider, Collider)>();
            foreach (Collider a in all)
            {
                Rigidbody rb = a.attachedRigidbody;
                if (a.isTrigger || rb == null || rb.isKinematic) continue;
                foreach (Collider b in all)
                {
                    if (b == a || b.isTrigger || b.transform.root == a.transform.root || ignored.Contains((a, b)) || !Touch(a, b)) continue;
                    if (nowContacts.Add((a, b)) && !contacts.Contains((a, b))) enters.Add((a, b));
                }
            }
            contacts = nowContacts;
            // Only OnCollisionEnter is sent. Unity also sends OnCollisionStay while a pair keeps
            // touching and OnCollisionExit when it parts, and this step sends neither.
            foreach (var (a, b) in enters)
            {
                Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rbb != null ? rbb.velocity : Vector3.zero;
                Send(a, "OnCollisionEnter", new Collision { collider = b, rigidbody = rbb, relativeVelocity = va - vb });
                Send(b, "OnCollisionEnter", new Collision { collider = a, rigidbody = ra, relativeVelocity = vb - va });
            }

            // 3. Triggers: a trigger and another collider, one of the two on a body or a character controller.
            HashSet<(Collider, Collider)> nowTriggers = new HashSet<(Collider, Collider)>(Pairs), wasIn = new HashSet<(Collider, Collider)>(triggers, Pairs);
            List<(Collider, Collider)> kept = new List<(Collider, Collider)>(), began = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || !(Moves(a) || Moves(b))) continue;
                    Rigidbody ra = a.attachedRigidbody;
                    if (ra != null && ra == b.attachedRigidbody || ignored.Contains((a, b)) || !Touch(a, b)) continue;
                    nowTriggers.Add((a, b));
                    if (!wasIn.Contains((a, b))) began.Add((a, b));
                }
            foreach (var pair in triggers) if (nowTriggers.Contains(pair)) kept.Add(pair);
            var previous = triggers;
            triggers = kept; triggers.AddRange(began);
            // Unity also sends OnTriggerStay on every physics step while a pair overlaps. This
            // step sends only OnTriggerExit here and OnTriggerEnter below.
            foreach (var (a, b) in previous)
                if (!nowTriggers.Contains((a, b)) && a.Live && b.Live) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
            foreach (var (a, b) in began) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
        }

        static float Lowest(Rigidbody rb)
        {
            float low = float.PositiveInfinity;
            foreach (Collider c in rb.GetComponentsInChildren<Collider>())
                if (c.Live && c.attachedRigidbody == rb) { Vector3 lo, hi; c.Extent(out lo, out hi); low = MathF.Min(low, lo.y); }
            return float.IsPositiveInfinity(low) ? rb.transform.position.y : low;
        }
    }
}
