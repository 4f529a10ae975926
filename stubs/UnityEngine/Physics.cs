// Stand-in for Unity's 3D physics queries and trigger messages: Collider, BoxCollider,
// SphereCollider, Physics.RaycastAll, and once a frame (Physics.StepTriggers, called by the frame
// entry) OnTriggerEnter/OnTriggerExit between overlapping enabled colliders of active objects where
// one is a trigger. There are no rigidbodies: colliders of one body (the same object, an object and
// its descendants, or siblings) stand for one compound collider and do not trigger each other. As in
// Unity, a collider that is disabled, deactivated or destroyed leaves its pairs without OnTriggerExit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        static int s_NextId;
        [NonSerialized] internal readonly int id = ++s_NextId;

        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public Collider() { all.Add(this); }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        internal bool Live { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

        // The world scale, ignoring rotation.
        internal Vector3 Scale
        {
            get
            {
                var s = Vector3.one;
                for (var t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }

        // World shape: a sphere (radius > 0) or an axis-aligned box of half size `half`.
        internal virtual void Shape(out Vector3 center, out Vector3 half, out float radius)
        {
            center = transform.position;
            half = Scale * 0.5f;
            radius = 0f;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;
        [SerializeField] Vector3 m_Center;

        internal override void Shape(out Vector3 center, out Vector3 half, out float radius)
        {
            center = transform.TransformPoint(m_Center);
            // The box stays axis-aligned in world space however the object is rotated, while
            // Unity's box collider turns with its transform.
            half = Vector3.Scale(m_Size, Scale) * 0.5f;
            radius = 0f;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override void Shape(out Vector3 center, out Vector3 half, out float radius)
        {
            var s = Scale;
            center = transform.TransformPoint(m_Center);
            radius = m_Radius * Math.Max(s.x, Math.Max(s.y, s.z));
            half = new Vector3(radius, radius, radius);
        }
    }

    public static class Physics
    {
        static Dictionary<long, Collider[]> s_Pairs = new Dictionary<long, Collider[]>();

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live())
            {
                Vector3 center, half; float radius;
                c.Shape(out center, out half, out radius);
                float d;
                // A collider that contains the ray's origin is still reported: a box at distance
                // zero, a sphere at its far surface. Unity's raycasts do not detect colliders the
                // origin is inside. Layers are not checked here either, whereas Unity's default
                // mask leaves out the Ignore Raycast layer.
                if (radius > 0 ? RaySphere(ray, center, radius, out d) : RayBox(ray, center, half, out d))
                    hits.Add(new RaycastHit { point = ray.origin + ray.direction * d, collider = c });
            }
            return hits.ToArray();
        }

        // Once a frame, from the frame entry: trigger messages (and the Animators' step, see Media.cs).
        internal static void StepTriggers()
        {
            Animator.Step();
            var live = Live();
            var now = new Dictionary<long, Collider[]>();
            var entered = new List<Collider[]>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || OneBody(a.transform, b.transform) || !Overlap(a, b)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now[key] = new[] { a, b };
                    if (!s_Pairs.ContainsKey(key)) entered.Add(now[key]);
                }
            var left = new List<Collider[]>();
            foreach (var p in s_Pairs)
                if (!now.ContainsKey(p.Key) && p.Value[0].Live && p.Value[1].Live) left.Add(p.Value);
            s_Pairs = now;
            foreach (var p in left) { Send(p[0], "OnTriggerExit", p[1]); Send(p[1], "OnTriggerExit", p[0]); }
            foreach (var p in entered) { Send(p[0], "OnTriggerEnter", p[1]); Send(p[1], "OnTriggerEnter", p[0]); }
        }

        static List<Collider> Live()
        {
            Collider.all.RemoveAll(c => c == null);
            return Collider.all.FindAll(c => c.Live);
        }

        static void Send(Collider to, string method, Collider other)
        {
            if (to.Live) to.gameObject.Broadcast(method, other);
        }

        static bool OneBody(Transform a, Transform b)
        {
            if (a.parent != null && a.parent == b.parent) return true;
            for (var t = a; t != null; t = t.parent) if (t == b) return true;
            for (var t = b; t != null; t = t.parent) if (t == a) return true;
            return false;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 ca, ha, cb, hb; float ra, rb;
            a.Shape(out ca, out ha, out ra);
            b.Shape(out cb, out hb, out rb);
            if (ra > 0 && rb > 0) return Dot(ca - cb, ca - cb) <= (ra + rb) * (ra + rb);
            if (ra > 0) return SphereBox(ca, ra, cb, hb);
            if (rb > 0) return SphereBox(cb, rb, ca, ha);
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y
                && Math.Abs(ca.z - cb.z) <= ha.z + hb.z;
        }

        static bool SphereBox(Vector3 c, float r, Vector3 bc, Vector3 h)
        {
            var p = new Vector3(Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y),
                Mathf.Clamp(c.z, bc.z - h.z, bc.z + h.z));
            return Dot(p - c, p - c) <= r * r;
        }

        static bool RaySphere(Ray ray, Vector3 c, float r, out float d)
        {
            Vector3 o = ray.origin - c, dir = ray.direction;
            float b = Dot(o, dir);
            float disc = b * b - (Dot(o, o) - r * r);
            d = disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
            if (d < 0 && disc >= 0) d = -b + (float)Math.Sqrt(disc);
            return d >= 0;
        }

        // Slab test against an axis-aligned box.
        static bool RayBox(Ray ray, Vector3 c, Vector3 h, out float d)
        {
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = At(ray.origin, i), v = At(ray.direction, i), lo = At(c, i) - At(h, i), hi = At(c, i) + At(h, i);
                if (Math.Abs(v) < 1e-8f) { if (o < lo || o > hi) { d = -1; return false; } continue; }
                float t1 = (lo - o) / v, t2 = (hi - o) / v;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            d = near;
            return near <= far;
        }

        internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
    }
}
