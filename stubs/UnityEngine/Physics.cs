// Part of the engine stand-in: Rigidbody, Collider, SphereCollider, ControllerColliderHit and Physics.
// No simulation: forces are recorded, and each frame sphere overlaps raise the trigger messages.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        // The last AddForce call.
        public Vector3 lastForce;
        public ForceMode lastForceMode;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { lastForce = force; lastForceMode = mode; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    public static class Physics
    {
        // Overlapping pairs, stored both ways round, compared by reference (destroyed colliders equal null).
        static readonly HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>(new SamePair());

        class SamePair : IEqualityComparer<(SphereCollider, SphereCollider)>
        {
            public bool Equals((SphereCollider, SphereCollider) p, (SphereCollider, SphereCollider) q) =>
                ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2);
            public int GetHashCode((SphereCollider, SphereCollider) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }

        static bool Live(SphereCollider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        static bool Overlap(SphereCollider a, SphereCollider b) =>
            (a.isTrigger || b.isTrigger) &&
            Vector3.Distance(a.transform.position + a.center, b.transform.position + b.center) <= a.radius + b.radius;

        // Once a frame: OnTriggerEnter on both objects when two live spheres (one a trigger) start to
        // overlap, OnTriggerExit when they part. Each side is given the other collider.
        internal static void Step()
        {
            SphereCollider[] all = Object.FindObjectsOfType<SphereCollider>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    SphereCollider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || touching.Contains((a, b))) continue;
                    if (!Live(a) || !Live(b) || !Overlap(a, b)) continue;
                    touching.Add((a, b));
                    touching.Add((b, a));
                    if (Live(a)) a.gameObject.SendMessage("OnTriggerEnter", b);
                    if (Live(b)) b.gameObject.SendMessage("OnTriggerEnter", a);
                }
            var ended = new List<(SphereCollider, SphereCollider)>();
            foreach (var p in touching)
                if (!Live(p.Item1) || !Live(p.Item2) || !Overlap(p.Item1, p.Item2)) ended.Add(p);
            foreach (var p in ended)
            {
                touching.Remove(p);
                // A collider that was disabled, deactivated or destroyed leaves without a message.
                if (Live(p.Item1) && Live(p.Item2)) p.Item1.gameObject.SendMessage("OnTriggerExit", p.Item2);
            }
        }

        internal static void Clear() { touching.Clear(); }
    }
}
