// Stand-in for Unity's physics: a ground plane at y = 0, sphere-like colliders, triggers by distance, plain rigidbodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity physics with a ground plane at y = 0 and sphere-shaped colliders: Simulate
    /// moves non-kinematic rigidbodies and stops them at the ground, then finds overlapping pairs
    /// that include a trigger, compares them with the previous step's pairs and sends
    /// OnTriggerEnter and OnTriggerExit; unlike Unity, colliders never collide and no OnTriggerStay
    /// is sent.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get { return on; } set { on = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();
        internal virtual float Extent => 0.5f;
        internal virtual Vector3 Offset => Vector3.zero;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return Extent * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal Vector3 WorldCenter => transform.TransformPoint(Offset);
        internal bool Live => on && !destroyed && !go.isAsset && go.activeInHierarchy;
    }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal override float Extent => radius;
        internal override Vector3 Offset => center;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true, isKinematic;
        public float drag;
        public RigidbodyConstraints constraints;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        internal void Integrate(float dt)
        {
            Vector3 v = velocity;
            if (useGravity) v += Physics.gravity * dt;
            if (drag > 0) v *= 1 / (1 + drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if (v.sqrMagnitude > 0)
            {
                Vector3 p = transform.position; bool above = p.y >= -1e-4f;
                p += v * dt;
                if (above && p.y < 0) { p.y = 0; if (v.y < 0) v.y = 0; }
                transform.position = p;
            }
            velocity = v;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly Dictionary<long, (Collider a, Collider b)> pairs = new Dictionary<long, (Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, out RaycastHit h, float.PositiveInfinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        /// <summary>
        /// Unlike Unity, which casts against colliders, this only hits the plane at y = 0 and
        /// leaves hitInfo.collider null, so hitInfo.transform is null too.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            if (d.y >= 0 || origin.y < 0) return false;
            float t = origin.y / -d.y;
            if (t > maxDistance) return false;
            Vector3 p = origin + d * t; p.y = 0;
            hitInfo.point = p; hitInfo.normal = Vector3.up; hitInfo.distance = t;
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, -1);
        /// <summary>
        /// layerMask is ignored here, whereas Unity only returns colliders on the masked layers.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> l = new List<Collider>();
            foreach (Collider c in Live()) if (Vector3.Distance(position, c.WorldCenter) <= radius + c.WorldRadius) l.Add(c);
            return l.ToArray();
        }
        static List<Collider> Live()
        {
            List<Collider> l = new List<Collider>();
            foreach (Component c in EngineCore.components) if (c is Collider k && k.Live) l.Add(k);
            return l;
        }

        // One physics step: rigidbodies move and fall onto the ground, then trigger enter/exit by overlap.
        internal static void Simulate(float dt)
        {
            if (dt > 0) foreach (Component c in EngineCore.components.ToArray()) if (c is Rigidbody rb && !rb.isKinematic && !rb.destroyed && !rb.go.isAsset && rb.go.activeInHierarchy) rb.Integrate(dt);
            List<Collider> cols = Live();
            var now = new Dictionary<long, (Collider a, Collider b)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (!a.isTrigger && !b.isTrigger || (object)a.go == b.go) continue;
                    Rigidbody ra = a.attachedRigidbody;
                    if (ra != null && (object)ra == b.attachedRigidbody) continue;
                    if (Vector3.Distance(a.WorldCenter, b.WorldCenter) >= a.WorldRadius + b.WorldRadius) continue;
                    if (a.id > b.id) { Collider x = a; a = b; b = x; }
                    now[((long)a.id << 32) | (uint)b.id] = (a, b);
                }
            var enter = new List<(Collider a, Collider b)>(); var exit = new List<(Collider a, Collider b)>();
            foreach (var p in now) if (!pairs.ContainsKey(p.Key)) enter.Add(p.Value);
            foreach (var p in pairs) if (!now.ContainsKey(p.Key) && p.Value.a.Live && p.Value.b.Live) exit.Add(p.Value);
            pairs.Clear();
            foreach (var p in now) pairs[p.Key] = p.Value;
            foreach (var p in enter) { Notify(p.a, p.b, "OnTriggerEnter"); Notify(p.b, p.a, "OnTriggerEnter"); }
            foreach (var p in exit) { Notify(p.a, p.b, "OnTriggerExit"); Notify(p.b, p.a, "OnTriggerExit"); }
        }
        static void Notify(Collider self, Collider other, string msg)
        {
            if (!self.Live) return;
            EngineCore.Send(self.go, msg, other);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && (object)rb.go != self.go) EngineCore.Send(rb.go, msg, other);
        }
    }
}
