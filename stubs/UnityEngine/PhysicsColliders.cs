// Stand-in for UnityEngine's colliders (Collider, BoxCollider, SphereCollider, CapsuleCollider, CharacterController,
// PhysicMaterial): plain geometry in world space from the transform, no physics engine. Each shape is a "core"
// (box, point or segment) grown by a radius; queries and overlap tests work on that.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Has no friction or bounciness settings, unlike Unity's PhysicMaterial. Physics.Step here
    /// never reads a collider's sharedMaterial.
    /// </summary>
    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { Rigidbody rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; }
                return null;
            }
        }

        public Bounds bounds { get { Vector3 lo, hi; Extent(out lo, out hi); return new Bounds((lo + hi) * 0.5f, hi - lo); } }

        public Vector3 ClosestPointOnBounds(Vector3 p) { Vector3 lo, hi; Extent(out lo, out hi); return Vector3.Min(Vector3.Max(p, lo), hi); }

        // Shape hooks: the closest point of the core to p, the radius around the core, the world AABB and a ray test
        // (dir normalized; a ray that starts inside the shape does not hit it, as in Unity).
        internal virtual Vector3 CoreClosest(Vector3 p) { return transform.position; }
        internal virtual float CoreRadius { get { return 0f; } }
        internal virtual void Extent(out Vector3 lo, out Vector3 hi) { lo = hi = transform.position; }
        internal virtual bool RayHit(Vector3 o, Vector3 d, out float t, out Vector3 n) { t = 0; n = Vector3.zero; return false; }

        internal bool Live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

        internal static Vector3 WorldScale(Transform t)
        {
            Vector3 s = Vector3.one;
            for (; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
            return new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z));
        }

        internal static float Comp(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        internal static Vector3 SegmentClosest(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a; float l = Vector3.Dot(ab, ab);
            return l < 1e-12f ? a : a + ab * Math.Clamp(Vector3.Dot(p - a, ab) / l, 0f, 1f);
        }

        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 oc = o - c; float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r, h = b * b - cc;
            t = h < 0 ? 0 : -b - MathF.Sqrt(h);
            return h >= 0 && cc > 0 && t >= 0;
        }

        // A capsule is the union of its end spheres and its side; the first entry into the union is the nearest entry.
        internal static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 n)
        {
            t = float.PositiveInfinity; n = Vector3.zero;
            if ((SegmentClosest(a, b, o) - o).sqrMagnitude <= r * r) return false;
            float s;
            if (RaySphere(o, d, a, r, out s)) t = s;
            if (RaySphere(o, d, b, r, out s) && s < t) t = s;
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float qa = baba - bard * bard, qb = baba * Vector3.Dot(d, oa) - baoa * bard, qc = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
            float h = qb * qb - qa * qc;
            if (qa > 1e-9f && h >= 0)
            {
                s = (-qb - MathF.Sqrt(h)) / qa; float y = baoa + s * bard;
                if (s >= 0 && y > 0 && y < baba && s < t) t = s;
            }
            if (float.IsPositiveInfinity(t)) return false;
            Vector3 p = o + d * t; n = (p - SegmentClosest(a, b, p)).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        void Frame(out Vector3 c, Vector3[] ax, out Vector3 e)
        {
            Quaternion q = transform.rotation;
            c = transform.TransformPoint(center);
            ax[0] = q * Vector3.right; ax[1] = q * Vector3.up; ax[2] = q * Vector3.forward;
            Vector3 s = Vector3.Scale(WorldScale(transform), size) * 0.5f;
            e = new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z));
        }

        internal override Vector3 CoreClosest(Vector3 p)
        {
            Vector3 c, e; Vector3[] ax = new Vector3[3]; Frame(out c, ax, out e);
            Vector3 r = c;
            for (int i = 0; i < 3; i++) r += ax[i] * Math.Clamp(Vector3.Dot(p - c, ax[i]), -Comp(e, i), Comp(e, i));
            return r;
        }

        internal override void Extent(out Vector3 lo, out Vector3 hi)
        {
            Vector3 c, e; Vector3[] ax = new Vector3[3]; Frame(out c, ax, out e);
            Vector3 h = Vector3.zero;
            for (int i = 0; i < 3; i++) { Vector3 a = ax[i] * Comp(e, i); h += new Vector3(MathF.Abs(a.x), MathF.Abs(a.y), MathF.Abs(a.z)); }
            lo = c - h; hi = c + h;
        }

        internal override bool RayHit(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            Vector3 c, e; Vector3[] ax = new Vector3[3]; Frame(out c, ax, out e);
            float near = float.NegativeInfinity, far = float.PositiveInfinity; n = Vector3.zero; t = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = Vector3.Dot(o - c, ax[i]), di = Vector3.Dot(d, ax[i]), ei = Comp(e, i);
                if (MathF.Abs(di) < 1e-9f) { if (MathF.Abs(oi) > ei) return false; continue; }
                float t1 = (-ei - oi) / di, t2 = (ei - oi) / di;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > near) { near = t1; n = di > 0 ? -ax[i] : ax[i]; }
                if (t2 < far) far = t2;
            }
            if (near > far || near < 0) return false;
            t = near; return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        Vector3 C { get { return transform.TransformPoint(center); } }
        float R { get { Vector3 s = WorldScale(transform); return radius * MathF.Max(s.x, MathF.Max(s.y, s.z)); } }

        internal override Vector3 CoreClosest(Vector3 p) { return C; }
        internal override float CoreRadius { get { return R; } }
        internal override void Extent(out Vector3 lo, out Vector3 hi) { Vector3 r = Vector3.one * R; lo = C - r; hi = C + r; }
        internal override bool RayHit(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            Vector3 c = C; bool hit = RaySphere(o, d, c, R, out t);
            n = hit ? (o + d * t - c).normalized : Vector3.zero;
            return hit;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1; // 0 = x, 1 = y, 2 = z (local axis)

        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = WorldScale(transform), axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = Comp(s, direction), side = MathF.Max(Comp(s, (direction + 1) % 3), Comp(s, (direction + 2) % 3));
            r = radius * side;
            float half = MathF.Max(0f, height * along * 0.5f - r);
            Vector3 c = transform.TransformPoint(center), w = transform.rotation * axis * half;
            a = c - w; b = c + w;
        }

        internal override Vector3 CoreClosest(Vector3 p) { Vector3 a, b; float r; Segment(out a, out b, out r); return SegmentClosest(a, b, p); }
        internal override float CoreRadius { get { Vector3 a, b; float r; Segment(out a, out b, out r); return r; } }
        internal override void Extent(out Vector3 lo, out Vector3 hi)
        {
            Vector3 a, b; float r; Segment(out a, out b, out r);
            lo = Vector3.Min(a, b) - Vector3.one * r; hi = Vector3.Max(a, b) + Vector3.one * r;
        }
        internal override bool RayHit(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            Vector3 a, b; float r; Segment(out a, out b, out r); return RayCapsule(o, d, a, b, r, out t, out n);
        }
    }

    // An upright capsule (rotation and scale are not applied, as with Unity's controller). Move only slides the
    // transform: it does not stop at walls, but it rests on the top of a collider below it, or on y = 0 where
    // there is none, and isGrounded is then true.
    public class CharacterController : Collider
    {
        /// <summary>
        /// Fixed at Unity's default step height. Unity's CharacterController exposes it as a
        /// settable stepOffset property, and here it cannot be changed.
        /// </summary>
        const float StepOffset = 0.3f;
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        void Segment(out Vector3 a, out Vector3 b)
        {
            Vector3 c = transform.position + center, w = Vector3.up * MathF.Max(0f, height * 0.5f - radius);
            a = c - w; b = c + w;
        }

        internal override Vector3 CoreClosest(Vector3 p) { Vector3 a, b; Segment(out a, out b); return SegmentClosest(a, b, p); }
        internal override float CoreRadius { get { return radius; } }
        internal override void Extent(out Vector3 lo, out Vector3 hi)
        {
            Vector3 a, b; Segment(out a, out b);
            lo = a - Vector3.one * radius; hi = b + Vector3.one * radius;
        }
        internal override bool RayHit(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            Vector3 a, b; Segment(out a, out b); return RayCapsule(o, d, a, b, radius, out t, out n);
        }

        /// <summary>
        /// Returns nothing and sends no OnControllerColliderHit message. Unity's Move returns the
        /// CollisionFlags of the sides that were touched and calls OnControllerColliderHit for each
        /// collider it hits.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 before = transform.position, pos = before + motion;
            float foot = center.y - height * 0.5f, oldBottom = before.y + foot, newBottom = pos.y + foot;
            float ground = Physics.GroundBelow(new Vector3(pos.x + center.x, MathF.Max(oldBottom, newBottom) + StepOffset, pos.z + center.z), transform.root);
            isGrounded = newBottom <= ground + 1e-3f;
            if (isGrounded) pos.y = ground - foot;
            transform.position = pos;
            velocity = Time.deltaTime > 0 ? (pos - before) / Time.deltaTime : Vector3.zero;
        }
    }
}
