// Stand-in for Unity's physics (UnityEngine): rigidbodies that move by their velocity, box and sphere
// colliders whose contacts are reported as Unity reports them. No gravity, no bounce. A static collider (solid,
// no Rigidbody in its parents) stops a body that moves into it: the move is taken back along the blocked axis
// and the velocity along that axis set to 0. Bodies pass through each other and through kinematic bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public Vector3 position => transform.position;
        /// <summary>
        /// The move takes effect at once here, while Unity applies MovePosition during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        private static int count;
        internal readonly int id = ++count;
        internal Bounds last;
        internal bool fresh = true;
        public bool isTrigger;
        public PhysicMaterial material;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// This stub has no collider size or centre, and rotation does not widen the box as it
        /// would widen Unity's world bounds.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Abs(transform.lossyScale));
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class BoxCollider : Collider { }

    public class SphereCollider : Collider
    {
        internal float Radius => Math.Max(bounds.size.x, Math.Max(bounds.size.y, bounds.size.z)) / 2;
    }

    public class Collider2D : Component
    {
        public Bounds bounds => new Bounds(transform.position, Collider.Abs(transform.lossyScale));
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public Vector3 relativeVelocity;
    }

    public static class LayerMask
    {
        private static readonly string[] layers = { "Default", "Obstacle", "HoleObstacles", "HolePlayer", "Player" };
        public static int NameToLayer(string name) => Array.IndexOf(layers, name) is int i && i > 0 ? i + 7 : i;
    }

    public static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        private static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        private static (Collider, Collider) Pair(Collider a, Collider b) => a.id < b.id ? (a, b) : (b, a);

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) ignored.Add(Pair(a, b));
            else ignored.Remove(Pair(a, b));
        }

        internal static void Reset()
        {
            ignored.Clear();
            contacts.Clear();
        }

        /// <summary>
        /// Moves every non-kinematic body by its velocity, axis by axis where no static collider blocks
        /// it, then checks the pairs with a collider that moved or is new, and reports the contacts
        /// that began or ended.
        /// </summary>
        internal static void Step(float dt)
        {
            var live = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
            var statics = live.OfType<Collider>().Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (Rigidbody rb in live.OfType<Rigidbody>().Where(r => !r.isKinematic))
            {
                rb.velocity *= Mathf.Clamp01(1 - rb.drag * dt);
                Vector3 d = rb.velocity * dt;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) d.x = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) d.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) d.z = 0;
                foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, new Vector3(0, 0, 1) })
                {
                    Vector3 step = Vector3.Scale(d, axis);
                    if (step == Vector3.zero) continue;
                    var before = Touching(rb, statics);
                    rb.transform.position += step;
                    if (Touching(rb, statics).All(before.Contains)) continue;
                    rb.transform.position -= step;
                    rb.velocity -= Vector3.Scale(rb.velocity, axis);
                }
            }
            var colliders = live.OfType<Collider>().ToList();
            contacts.RemoveWhere(p => !p.Item1.gameObject.activeInHierarchy || !p.Item2.gameObject.activeInHierarchy);
            var moved = new HashSet<Collider>();
            foreach (Collider c in colliders)
            {
                Bounds b = c.bounds;
                if (c.fresh || b.center != c.last.center || b.size != c.last.size) moved.Add(c);
                c.fresh = false;
                c.last = b;
            }
            foreach (Collider a in moved)
            {
                foreach (Collider b in colliders)
                {
                    if (a == b || a.gameObject == b.gameObject || (moved.Contains(b) && b.id < a.id)) continue;
                    var pair = Pair(a, b);
                    // Two kinematic bodies count as touching here and get OnCollisionEnter. By
                    // default, Unity sends no collision messages between two kinematic bodies.
                    bool touching = !ignored.Contains(pair) && (a.attachedRigidbody != null || b.attachedRigidbody != null) && Overlap(a, b);
                    if (touching && contacts.Add(pair)) Report(a, b, "Enter");
                    else if (!touching && contacts.Remove(pair) && !ignored.Contains(pair)) Report(a, b, "Exit");
                }
            }
        }

        /// <summary>The static colliders that the body's own solid colliders overlap.</summary>
        private static List<Collider> Touching(Rigidbody rb, List<Collider> statics)
        {
            var own = rb.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger && c.attachedRigidbody == rb).ToList();
            return statics.Where(s => own.Any(c => Overlap(c, s))).ToList();
        }

        private static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
                return (a.bounds.center - b.bounds.center).magnitude < sa.Radius + sb.Radius;
            if (b is SphereCollider) (a, b) = (b, a);
            if (!(a is SphereCollider s)) return a.bounds.Intersects(b.bounds);
            Vector3 c = a.bounds.center, min = b.bounds.min, max = b.bounds.max;
            Vector3 nearest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            return (nearest - c).sqrMagnitude < s.Radius * s.Radius;
        }

        /// <summary>
        /// Solid contacts report only OnCollisionEnter. No OnCollisionExit and no Stay message of
        /// either kind is ever sent here, unlike Unity.
        /// </summary>
        private static void Report(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Notify(a, "OnTrigger" + phase, b);
                Notify(b, "OnTrigger" + phase, a);
            }
            else if (phase == "Enter")
            {
                Vector3 relative = (b.attachedRigidbody?.velocity ?? Vector3.zero) - (a.attachedRigidbody?.velocity ?? Vector3.zero);
                Notify(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject, collider = b, relativeVelocity = relative });
                Notify(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject, collider = a, relativeVelocity = -relative });
            }
        }

        private static void Notify(Collider c, string message, object arg)
        {
            Engine.SendToObject(c.gameObject, message, arg);
            GameObject body = c.attachedRigidbody?.gameObject;
            if (body != null && body != c.gameObject) Engine.SendToObject(body, message, arg);
        }
    }
}
