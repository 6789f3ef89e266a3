// A stand-in for Unity's engine API: 2D physics. Bodies move by their velocity under gravity and turn only about their
// hinges (each has unit mass and unit inertia); colliders are boxes, circles and edges, tested by their bounds (circles
// as circles); a dynamic body is pushed out of what it enters. Trigger and collision messages, raycasts and casts
// answer from the colliders in the scene, as Box2D's would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        bool kinematic;
        internal Vector2 force;

        public Vector2 velocity;
        public float gravityScale = 1;
        /// <summary>
        /// Mass and inertia are internal here and start at 1, unlike Unity, where Rigidbody2D.mass
        /// and Rigidbody2D.inertia are public properties that a script can set.
        /// </summary>
        internal float mass = 1;
        public bool freezeRotation;
        internal float angularVelocity, inertia = 1;
        internal Vector2 from, at;
        internal float fromAngle, angle;

        /// <summary>Changing the body type stops the body.</summary>
        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                if (kinematic != value)
                {
                    velocity = Vector2.zero;
                    angularVelocity = 0;
                }
                kinematic = value;
            }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }
    }

    public sealed class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }
        internal virtual bool Circle(out Vector2 center, out float radius) { center = Vector2.zero; radius = 0; return false; }

        internal static Bounds Around(Transform t, Vector2[] localPoints)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue);
            foreach (Vector2 p in localPoints)
            {
                Vector3 w = t.TransformPoint(p);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
            }
            return new Bounds((min + max) / 2, max - min);
        }

        public bool IsTouching(Collider2D collider)
        {
            foreach (Physics2D.Contact c in Physics2D.contacts) if ((ReferenceEquals(c.a, this) && ReferenceEquals(c.b, collider)) || (ReferenceEquals(c.b, this) && ReferenceEquals(c.a, collider))) return true;
            return false;
        }

        public bool IsTouchingLayers(int layerMask)
        {
            foreach (Physics2D.Contact c in Physics2D.contacts)
            {
                Collider2D other = ReferenceEquals(c.a, this) ? c.b : ReferenceEquals(c.b, this) ? c.a : null;
                if (other != null && (layerMask & (1 << other.gameObject.layer)) != 0) return true;
            }
            return false;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector2 h = size / 2;
                return Around(transform, new[] { offset - h, offset + h, offset + new Vector2(h.x, -h.y), offset + new Vector2(-h.x, h.y) });
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Circle(out Vector2 center, out float worldRadius)
        {
            Vector3 s = transform.lossyScale;
            center = transform.TransformPoint(offset);
            worldRadius = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return true;
        }

        public override Bounds bounds
        {
            get
            {
                Circle(out Vector2 c, out float r);
                return new Bounds(c, new Vector3(2 * r, 2 * r));
            }
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        public override Bounds bounds
        {
            get
            {
                Vector2[] local = new Vector2[points.Length];
                for (int i = 0; i < points.Length; i++) local[i] = points[i] + offset;
                return Around(transform, local);
            }
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor, connectedAnchor;
    }

    public sealed class HingeJoint2D : AnchoredJoint2D { }

    /// <summary>
    /// The anchors and maxDistanceOnly are only stored, because the simulation pins hinge joints
    /// alone. A distance joint therefore does not hold its bodies together in this stub, unlike
    /// Unity, where it keeps the bodies at the joint's distance.
    /// </summary>
    public sealed class DistanceJoint2D : AnchoredJoint2D
    {
        public bool maxDistanceOnly;
    }

    /// <summary>
    /// Only the other collider and its object are given here, unlike Unity's Collision2D, which
    /// also carries the contact points and the relative velocity.
    /// </summary>
    public sealed class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; }
        public GameObject gameObject { get { return collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        internal sealed class Contact
        {
            internal Collider2D a, b;
            internal bool trigger;
        }

        const float ContactOffset = 0.01f;
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static List<Contact> contacts = new List<Contact>();
        static float step;
        static readonly bool[,] ignored = new bool[32, 32];

        internal static void ResetWorld()
        {
            contacts.Clear();
            Array.Clear(ignored, 0, ignored.Length);
            gravity = new Vector2(0, -9.81f);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        static List<Collider2D> Colliders(int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Object o in Host.LiveObjects(typeof(Collider2D)))
            {
                Collider2D c = (Collider2D)o;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) found.Add(c);
            }
            return found;
        }

        static Vector2 Closest(Bounds b, Vector2 p)
        {
            return new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y));
        }

        /// <summary>How far two colliders overlap (a gap is negative).</summary>
        static float Overlap(Collider2D a, Collider2D b)
        {
            bool ca = a.Circle(out Vector2 pa, out float ra), cb = b.Circle(out Vector2 pb, out float rb);
            if (ca && cb) return ra + rb - Vector2.Distance(pa, pb);
            if (ca) return ra - Vector2.Distance(pa, Closest(b.bounds, pa));
            if (cb) return rb - Vector2.Distance(pb, Closest(a.bounds, pb));
            Bounds x = a.bounds, y = b.bounds;
            return Math.Min(Math.Min(x.max.x, y.max.x) - Math.Max(x.min.x, y.min.x), Math.Min(x.max.y, y.max.y) - Math.Max(x.min.y, y.min.y));
        }

        static bool Dynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }

        internal static void Simulate(float dt)
        {
            step = dt;
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Object o in Host.LiveObjects(typeof(Rigidbody2D)))
            {
                Rigidbody2D body = (Rigidbody2D)o;
                if (!body.isKinematic) body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
                body.force = Vector2.zero;
                body.from = body.transform.position;
                body.fromAngle = body.transform.eulerAngles.z;
                body.at = body.from + body.velocity * dt;
                body.angle = body.fromAngle + body.angularVelocity * dt;
                bodies.Add(body);
            }
            List<(HingeJoint2D joint, Rigidbody2D body)> joints = new List<(HingeJoint2D, Rigidbody2D)>();
            foreach (Object o in Host.LiveObjects(typeof(HingeJoint2D)))
            {
                HingeJoint2D joint = (HingeJoint2D)o;
                Rigidbody2D body = joint.GetComponent<Rigidbody2D>();
                if (joint.enabled && Dynamic(body)) joints.Add((joint, body));
            }
            for (int pass = 0; pass < 20; pass++)
            {
                foreach ((HingeJoint2D joint, Rigidbody2D body) in joints) Pin(joint, body);
            }
            foreach ((HingeJoint2D joint, Rigidbody2D jointBody) in joints)
            {
                foreach (Rigidbody2D body in new[] { jointBody, joint.connectedBody })
                {
                    if (!Dynamic(body)) continue;
                    body.velocity = (body.at - body.from) / dt;
                    body.angularVelocity = (body.angle - body.fromAngle) / dt;
                }
            }
            bodies.Sort((a, b) => Depth(a.transform).CompareTo(Depth(b.transform)));
            foreach (Rigidbody2D body in bodies)
            {
                if (Dynamic(body) || body.at != body.from) body.transform.position = new Vector3(body.at.x, body.at.y, body.transform.position.z);
                if (body.angle != body.fromAngle) body.transform.rotation = Quaternion.Euler(0, 0, body.angle);
            }
            List<Collider2D> all = Colliders(~0);
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++) Separate(all[i], all[j]);
            }
            List<Contact> previous = contacts;
            contacts = new List<Contact>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == rb || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!(trigger || Dynamic(ra) || Dynamic(rb)) || Overlap(a, b) < -ContactOffset) continue;
                    contacts.Add(new Contact { a = a, b = b, trigger = trigger });
                }
            }
            foreach (Contact c in contacts)
            {
                Contact before = previous.Find(p => ReferenceEquals(p.a, c.a) && ReferenceEquals(p.b, c.b));
                Notify(c, before == null ? "Enter2D" : "Stay2D");
            }
            foreach (Contact p in previous)
            {
                if (!contacts.Exists(c => ReferenceEquals(c.a, p.a) && ReferenceEquals(c.b, p.b))) Notify(p, "Exit2D");
            }
        }

        static int Depth(Transform t) { return t.parent == null ? 0 : 1 + Depth(t.parent); }

        /// <summary>A hinge holds its anchor on the connected body's anchor (or on that point of the world) and lets its
        /// body turn about it: the gap is closed by moving and turning the body, and the connected body too when that
        /// is dynamic, each by its share of mass and inertia.</summary>
        static void Pin(HingeJoint2D joint, Rigidbody2D body)
        {
            Rigidbody2D other = joint.connectedBody;
            Vector2 arm = Arm(body, joint.anchor), otherArm = other != null ? Arm(other, joint.connectedAnchor) : Vector2.zero;
            Vector2 gap = (other != null ? other.at + otherArm : joint.connectedAnchor) - (body.at + arm);
            float length = gap.magnitude;
            if (length < 1e-6f) return;
            Vector2 n = gap / length;
            bool shared = Dynamic(other);
            float share = length / (Weight(body, arm, n) + (shared ? Weight(other, otherArm, n) : 0));
            Shift(body, arm, n * share);
            if (shared) Shift(other, otherArm, -n * share);
        }

        /// <summary>From the body's centre to its anchor, as the body is turned now.</summary>
        static Vector2 Arm(Rigidbody2D body, Vector2 anchor)
        {
            Vector3 scale = body.transform.lossyScale;
            return Quaternion.Euler(0, 0, body.angle) * new Vector3(anchor.x * scale.x, anchor.y * scale.y);
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
        static float Turning(Rigidbody2D body) { return body.freezeRotation ? 0 : 1 / body.inertia; }
        static float Weight(Rigidbody2D body, Vector2 arm, Vector2 n) { return 1 / body.mass + Turning(body) * Cross(arm, n) * Cross(arm, n); }

        static void Shift(Rigidbody2D body, Vector2 arm, Vector2 push)
        {
            body.at += push / body.mass;
            body.angle += Turning(body) * Cross(arm, push) * Mathf.Rad2Deg;
        }

        static void Separate(Collider2D a, Collider2D b)
        {
            Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (a.isTrigger || b.isTrigger || ra == rb || ignored[a.gameObject.layer, b.gameObject.layer]) return;
            if (!Dynamic(ra) && !Dynamic(rb)) return;
            Vector2 push = Penetration(a, b);
            if (push == Vector2.zero) return;
            float friction = (float)Math.Sqrt(Friction(a) * Friction(b));
            if (Dynamic(ra) && Dynamic(rb))
            {
                Move(ra, push / 2, friction);
                Move(rb, -push / 2, friction);
            }
            else if (Dynamic(ra)) Move(ra, push, friction);
            else Move(rb, -push, friction);
        }

        static float Friction(Collider2D c) { return c.sharedMaterial != null ? c.sharedMaterial.friction : 0.4f; }

        /// <summary>How far, and which way, a must move to leave b.</summary>
        static Vector2 Penetration(Collider2D a, Collider2D b)
        {
            float depth = Overlap(a, b);
            if (depth <= 0) return Vector2.zero;
            bool ca = a.Circle(out Vector2 pa, out float ra), cb = b.Circle(out Vector2 pb, out float rb);
            Vector2 away = ca && cb ? pa - pb : ca ? pa - Closest(b.bounds, pa) : cb ? Closest(a.bounds, pb) - pb : Vector2.zero;
            if (away.sqrMagnitude > 1e-8f) return away.normalized * depth;
            Bounds x = a.bounds, y = b.bounds;
            float dx = Math.Min(x.max.x, y.max.x) - Math.Max(x.min.x, y.min.x);
            float dy = Math.Min(x.max.y, y.max.y) - Math.Max(x.min.y, y.min.y);
            return dy <= dx ? new Vector2(0, x.center.y >= y.center.y ? dy : -dy) : new Vector2(x.center.x >= y.center.x ? dx : -dx, 0);
        }

        /// <summary>Moves a body out of what it entered; resting on it, the body is slowed by friction.</summary>
        static void Move(Rigidbody2D body, Vector2 push, float friction)
        {
            body.transform.position += (Vector3)push;
            if (push.x * body.velocity.x < 0) body.velocity.x = 0;
            if (push.y * body.velocity.y < 0) body.velocity.y = 0;
            if (push.y > 0.7f * push.magnitude) body.velocity.x = Mathf.MoveTowards(body.velocity.x, 0, friction * Math.Abs(gravity.y * body.gravityScale) * step);
        }

        static void Notify(Contact c, string phase)
        {
            foreach (Collider2D[] pair in new[] { new[] { c.a, c.b }, new[] { c.b, c.a } })
            {
                Collider2D self = pair[0], other = pair[1];
                if (self.destroyed) continue;
                object arg = c.trigger ? (object)other : new Collision2D(other);
                string message = (c.trigger ? "OnTrigger" : "OnCollision") + phase;
                Host.SendPhysics(self, message, arg);
                Rigidbody2D body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject) Host.SendPhysics(body, message, arg);
            }
        }

        /// <summary>Casts a box of the given size (zero for a ray) and lists what it meets, nearest first.</summary>
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 half, float radius, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float along;
                Vector2 normal;
                if (c.Circle(out Vector2 center, out float r))
                {
                    if (!CircleHit(origin, dir, center, r + radius + Math.Max(half.x, half.y), out along, out normal)) continue;
                }
                else
                {
                    Bounds b = c.bounds;
                    b.size += new Vector3(2 * (half.x + radius), 2 * (half.y + radius));
                    if (!BoxHit(origin, dir, b, out along, out normal)) continue;
                }
                if (along > distance) continue;
                Vector2 at = origin + dir * along;
                Vector2 point = half == Vector2.zero && radius == 0 ? at : Closest(c.bounds, at);
                if (radius > 0 && c.Circle(out Vector2 cc, out float cr)) point = cc + (at - cc).normalized * cr;
                hits.Add(new RaycastHit2D { collider = c, point = point, normal = normal, distance = along });
            }
            hits.Sort((p, q) => p.distance.CompareTo(q.distance));
            return hits;
        }

        static bool CircleHit(Vector2 origin, Vector2 dir, Vector2 center, float r, out float along, out Vector2 normal)
        {
            Vector2 m = origin - center;
            normal = -dir;
            along = 0;
            if (m.sqrMagnitude <= r * r) return true;
            float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - r * r, disc = b * b - c;
            if (dir == Vector2.zero || b > 0 || disc < 0) return false;
            along = -b - (float)Math.Sqrt(disc);
            normal = (origin + dir * along - center).normalized;
            return true;
        }

        static bool BoxHit(Vector2 origin, Vector2 dir, Bounds b, out float along, out Vector2 normal)
        {
            float enter = 0, exit = float.MaxValue;
            normal = -dir;
            along = 0;
            float[] o = { origin.x, origin.y }, d = { dir.x, dir.y }, lo = { b.min.x, b.min.y }, hi = { b.max.x, b.max.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis]) return false;
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > enter)
                {
                    enter = near;
                    normal = axis == 0 ? new Vector2(-Math.Sign(d[0]), 0) : new Vector2(0, -Math.Sign(d[1]));
                }
                exit = Math.Min(exit, far);
            }
            if (enter > exit) return false;
            along = enter;
            return true;
        }

        static RaycastHit2D First(List<RaycastHit2D> hits) { return hits.Count > 0 ? hits[0] : new RaycastHit2D(); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return First(Cast(origin, Vector2.zero, 0, direction, distance, layerMask));
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return First(Cast(origin, Vector2.zero, radius, direction, distance, layerMask));
        }

        /// <summary>
        /// The angle argument is ignored, so the box is always cast unrotated and axis-aligned,
        /// unlike Unity, which turns the box by that angle in degrees before casting.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance)
        {
            return Cast(origin, size / 2, 0, direction, distance, DefaultRaycastLayers).ToArray();
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            Bounds area = new Bounds((min + max) / 2, max - min);
            foreach (Collider2D c in Colliders(layerMask))
            {
                bool circle = c.Circle(out Vector2 center, out float r);
                Bounds b = c.bounds;
                bool hit = circle ? Vector2.Distance(center, Closest(area, center)) <= r
                    : b.min.x <= area.max.x && area.min.x <= b.max.x && b.min.y <= area.max.y && area.min.y <= b.max.y;
                if (hit) return c;
            }
            return null;
        }
    }
}
