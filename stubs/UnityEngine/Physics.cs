// Stand-in for the game engine's physics, plain: rigidbodies move by their velocity each fixed
// step (no gravity, no contacts); box and sphere colliders that start to overlap raise
// OnTriggerEnter or OnCollisionEnter; wheel colliders store what the car sets; Raycast tests the
// shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f, maxAngularVelocity = 7f;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += Change(torque, mode);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        /// <summary>Force and Impulse divide by mass; Force and Acceleration act over one fixed step.</summary>
        Vector3 Change(Vector3 amount, ForceMode mode)
        {
            bool massed = mode == ForceMode.Force || mode == ForceMode.Impulse;
            bool stepped = mode == ForceMode.Force || mode == ForceMode.Acceleration;
            return amount / (massed ? mass : 1f) * (stepped ? Time.fixedDeltaTime : 1f);
        }

        /// <summary>
        /// The pose is set at once, unlike Unity, which moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        /// <summary>
        /// Only this GameObject is searched, unlike Unity, which also finds a Rigidbody on a
        /// parent.
        /// </summary>
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }

    /// <summary>Stores steer, motor, brake and friction; rpm and isGrounded are what the host sets.</summary>
    public class WheelCollider : Collider
    {
        public float steerAngle, motorTorque, brakeTorque, rpm;
        public bool isGrounded = true;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;

        /// <summary>
        /// The collider's own transform pose is returned, unlike Unity, which gives the simulated
        /// wheel pose with suspension travel and wheel spin.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        static Collider[] Shapes() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (c is BoxCollider || c is SphereCollider)).ToArray();

        static Vector3 Center(Collider c) => c.transform.TransformPoint(c.center);

        static Vector3 HalfSize(Collider c)
        {
            Vector3 s = c.transform.lossyScale;
            if (c is SphereCollider sc) { float r = sc.radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Vector3(r, r, r); }
            Vector3 b = ((BoxCollider)c).size;
            return new Vector3(Math.Abs(b.x * s.x), Math.Abs(b.y * s.y), Math.Abs(b.z * s.z)) / 2f;
        }

        static Vector3 Closest(Vector3 p, Vector3 center, Vector3 half) => new Vector3(
            Mathf.Clamp(p.x, center.x - half.x, center.x + half.x),
            Mathf.Clamp(p.y, center.y - half.y, center.y + half.y),
            Mathf.Clamp(p.z, center.z - half.z, center.z + half.z));

        /// <summary>
        /// Boxes are treated as axis-aligned, so their extents do not turn with a rotated
        /// transform, unlike Unity, which tests oriented boxes.
        /// </summary>
        static bool Overlap(Collider a, Collider b)
        {
            Vector3 ca = Center(a), cb = Center(b), ha = HalfSize(a), hb = HalfSize(b);
            if (a is SphereCollider && b is SphereCollider) return Vector3.Distance(ca, cb) <= ha.x + hb.x;
            if (a is SphereCollider) return Vector3.Distance(Closest(ca, cb, hb), ca) <= ha.x;
            if (b is SphereCollider) return Vector3.Distance(Closest(cb, ca, ha), cb) <= hb.x;
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y && Math.Abs(ca.z - cb.z) <= ha.z + hb.z;
        }

        /// <summary>One fixed step: move the bodies, then report the overlaps that began.</summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
            {
                rb.transform.position += rb.velocity * dt;
                if (rb.angularVelocity != Vector3.zero)
                    rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * Mathf.Rad2Deg * dt, rb.angularVelocity) * rb.transform.rotation;
            }
            var shapes = Shapes();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < shapes.Length; i++)
                for (int j = i + 1; j < shapes.Length; j++)
                {
                    Collider a = shapes[i], b = shapes[j];
                    if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    // Any two overlapping shapes raise messages here, unlike Unity, which sends
                    // neither trigger nor collision messages unless at least one of the pair has a
                    // Rigidbody.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.SendMessage(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendMessage(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Vector3 rv = (b.attachedRigidbody?.velocity ?? Vector3.zero) - (a.attachedRigidbody?.velocity ?? Vector3.zero);
                        Engine.SendMessage(a.gameObject, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = rv });
                        Engine.SendMessage(b.gameObject, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = -rv });
                    }
                }
            touching = now;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = float.MaxValue;
            Vector3 d = direction.normalized;
            foreach (var c in Shapes())
            {
                float t = c is SphereCollider ? RaySphere(origin, d, Center(c), HalfSize(c).x) : RayBox(origin, d, Center(c), HalfSize(c));
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hit = new RaycastHit { point = origin + d * t, distance = t, collider = c };
                }
            }
            return best != float.MaxValue;
        }

        static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), q = Vector3.Dot(m, m) - r * r;
            // A ray that starts inside a sphere hits it at distance 0, and RayBox likewise gives 0
            // from inside a box, unlike Unity, whose raycasts do not detect a collider the ray
            // starts inside.
            if (q <= 0) return 0;
            float disc = b * b - q;
            if (b > 0 || disc < 0) return -1;
            return -b - (float)Math.Sqrt(disc);
        }

        static float RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 h)
        {
            float tmin = 0, tmax = float.MaxValue;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { c.x - h.x, c.y - h.y, c.z - h.z }, hi = { c.x + h.x, c.y + h.y, c.z + h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-8f) { if (oo[i] < lo[i] || oo[i] > hi[i]) return -1; continue; }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }
    }
}
