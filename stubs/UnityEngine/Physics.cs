// Stand-in for the Unity engine: Camera projection, raycasts against box colliders, trigger contacts, and rigidbodies that only keep their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126,
    }


    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>
        /// Returns the first enabled camera on an active object, whatever its tag; Unity's
        /// Camera.main returns only a camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }

        float HalfH => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Camera-space point at depth 1 (perspective) through a viewport point.
        public Ray ViewportPointToRay(Vector3 v)
        {
            float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f, hh = HalfH;
            Quaternion rot = transform.rotation;
            Vector3 pos = transform.position;
            if (orthographic)
                return new Ray(pos + rot * new Vector3(nx * hh * aspect, ny * hh, nearClipPlane), rot * Vector3.forward);
            Vector3 dir = rot * new Vector3(nx * hh * aspect, ny * hh, 1f);
            return new Ray(pos + dir * nearClipPlane, dir);
        }

        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float hh = HalfH;
            if (orthographic) return new Vector3(l.x / (hh * aspect) * 0.5f + 0.5f, l.y / hh * 0.5f + 0.5f, l.z);
            if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
            return new Vector3(l.x / (l.z * hh * aspect) * 0.5f + 0.5f, l.y / (l.z * hh) * 0.5f + 0.5f, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world) => ViewportToScreenPoint(WorldToViewportPoint(world));

    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.zero);

        public Bounds bounds
        {
            get
            {
                Bounds l = LocalBox;
                var b = new Bounds(Space3.ToWorld(transform, l.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(Space3.ToWorld(transform, l.center + Vector3.Scale(l.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Physics.Hit(this, ray, maxDistance, out hit);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 velocity { get; private set; }
        // Stand-in: grounded after a move that does not go up (there is no ground to find).
        public bool isGrounded { get; private set; }
        /// <summary>
        /// A box as wide and tall as the capsule stands in for the capsule Unity uses, so raycasts
        /// and trigger overlaps also hit the box's corners.
        /// </summary>
        internal override Bounds LocalBox => new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));

        public CollisionFlags Move(Vector3 motion)
        {
            // Moves by the full motion with no collision or sliding and always reports no contact,
            // unlike Unity's Move.
            transform.position = transform.position + motion;
            float dt = Time.deltaTime;
            velocity = dt > 0 ? motion / dt : Vector3.zero;
            isGrounded = motion.y <= 0f;
            return CollisionFlags.None;
        }

    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => Space3.ToWorld(transform, centerOfMass);
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        Vector3 Delta(Vector3 f, ForceMode mode)
        {
            float m = mass > 0 ? mass : 1f, dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: return f * dt / m;
                case ForceMode.Acceleration: return f * dt;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Delta(force, mode); }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // For Force and Impulse the torque is divided by mass, whereas Unity divides by the
            // inertia tensor.
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + Delta(torque, mode), maxAngularVelocity);
        }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * torque, mode);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }
        /// <summary>
        /// Sets the position at once; Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        // Every enabled collider on an active object whose layer bit is in the mask, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (Hit(c, ray, maxDistance, out RaycastHit h)) hits.Add(h);
            }
            // Sorted by distance here; Unity's RaycastAll does not guarantee any order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // The trigger contacts of one physics step: an enabled trigger whose world box overlaps another enabled collider of another
        // body (a Rigidbody on one of them or a parent) gets OnTriggerStay(other), and the other gets OnTriggerStay(trigger).
        internal static void TriggerStay()
        {
            Collider[] all = Object.FindObjectsOfType<Collider>();
            foreach (Collider a in all)
            {
                if (a == null || !a.isTrigger) continue;
                foreach (Collider b in all)
                {
                    if (b == a || b == null || !a.enabled || !b.enabled || (b.isTrigger && b.GetHashCode() < a.GetHashCode())) continue;
                    if (a.GetComponentInParent<Rigidbody>() == b.GetComponentInParent<Rigidbody>() || !a.bounds.Intersects(b.bounds)) continue;
                    // Only OnTriggerStay is sent, and overlap is tested on world axis-aligned
                    // bounds; Unity also sends OnTriggerEnter and OnTriggerExit and tests the
                    // colliders' real shapes.
                    a.gameObject.SendMessage("OnTriggerStay", b);
                    b.gameObject.SendMessage("OnTriggerStay", a);
                }
            }
        }

        internal static bool Hit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Bounds box = c.LocalBox;
            Vector3 o = Space3.ToLocal(c.transform, ray.origin), d = Space3.DirToLocal(c.transform, ray.direction);
            Vector3 lo = box.min, hi = box.max;
            float tmin = 0f, tmax = maxDistance;
            int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            Vector3 ln = Vector3.zero;
            if (axis >= 0) ln[axis] = sign;
            else ln = -d.normalized;
            hit.distance = tmin;
            hit.point = ray.GetPoint(tmin);
            hit.normal = Space3.NormalToWorld(c.transform, ln);
            hit.collider = c;
            return true;
        }
    }

    // World/local conversions through the transform chain (local position, rotation and scale of each level).
    internal static class Space3
    {
        static List<Transform> Chain(Transform t)
        {
            var l = new List<Transform>();
            for (; t != null; t = t.parent) l.Add(t);
            return l;
        }

        internal static Vector3 ToWorld(Transform t, Vector3 p)
        {
            for (; t != null; t = t.parent) p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
            return p;
        }

        internal static Vector3 ToLocal(Transform t, Vector3 p)
        {
            var c = Chain(t);
            for (int i = c.Count - 1; i >= 0; i--) p = Div(Quaternion.Inverse(c[i].localRotation) * (p - c[i].localPosition), c[i].localScale);
            return p;
        }

        internal static Vector3 DirToLocal(Transform t, Vector3 d)
        {
            var c = Chain(t);
            for (int i = c.Count - 1; i >= 0; i--) d = Div(Quaternion.Inverse(c[i].localRotation) * d, c[i].localScale);
            return d;
        }

        internal static Vector3 NormalToWorld(Transform t, Vector3 n)
        {
            for (; t != null; t = t.parent) n = t.localRotation * Div(n, t.localScale);
            return n.normalized;
        }

        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(Safe(a.x, s.x), Safe(a.y, s.y), Safe(a.z, s.z));
        static float Safe(float a, float s) => Math.Abs(s) < 1e-12f ? 0f : a / s;
    }
}
