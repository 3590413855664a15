// Plain stand-in for the Unity engine written for this project: colliders as axis-aligned boxes, rays and overlap tests, and trigger messages; no forces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_origin;
        Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_origin; }
            set { m_origin = value; }
        }

        public Vector3 direction
        {
            get { return m_direction; }
            set { m_direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return m_origin + m_direction * distance;
        }
    }

    public struct Plane
    {
        Vector3 m_normal;
        float m_distance;

        public Plane(Vector3 inNormal, float d)
        {
            m_normal = inNormal.normalized;
            m_distance = d;
        }

        public bool Raycast(Ray ray, out float enter)
        {
            var vdot = Vector3.Dot(ray.direction, m_normal);
            var ndot = -Vector3.Dot(ray.origin, m_normal) - m_distance;
            if (Mathf.Abs(vdot) < 1E-06f)
            {
                enter = 0.0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0.0f;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size
        {
            get { return extents * 2.0f; }
            set { extents = value * 0.5f; }
        }

        public Vector3 min
        {
            get { return center - extents; }
        }

        public Vector3 max
        {
            get { return center + extents; }
        }

        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            return Vector3.Min(Vector3.Max(p, min), max);
        }

        // Slab test; the distance along the ray to the box. As in the engine, a box that holds the ray's
        // origin is not met.
        internal bool IntersectRay(Ray ray, out float distance)
        {
            float tMin = 0.0f, tMax = float.MaxValue;
            var o = ray.origin;
            var d = ray.direction;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-08f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        distance = 0.0f;
                        return false;
                    }
                    continue;
                }
                var t1 = (min[i] - o[i]) / d[i];
                var t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    var tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax)
                {
                    distance = 0.0f;
                    return false;
                }
            }
            distance = tMin;
            return tMin > 0.0f;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        int m_mask;

        public int value
        {
            get { return m_mask; }
            set { m_mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { m_mask = intVal };
        }

        // The engine's built-in layers; any other name is unknown (-1).
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }

    public class Collider : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // World bounds: the local box moved and scaled by the transform, rotation not applied.
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = LocalSize;
                return new Bounds(transform.TransformPoint(LocalCenter),
                    new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }

        internal virtual Vector3 LocalCenter
        {
            get { return Vector3.zero; }
        }

        internal virtual Vector3 LocalSize
        {
            get { return Vector3.zero; }
        }

        internal bool Live
        {
            get { return IsAlive && m_enabled && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter
        {
            get { return center; }
        }

        internal override Vector3 LocalSize
        {
            get { return size; }
        }
    }

    // No mesh is held: an empty box.
    public class MeshCollider : Collider
    {
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2.0f;

        internal override Vector3 LocalCenter
        {
            get { return center; }
        }

        internal override Vector3 LocalSize
        {
            get { return new Vector3(radius * 2.0f, height, radius * 2.0f); }
        }
    }

    // Only moved by scripts (MovePosition); no forces, no gravity.
    public class Rigidbody : Component
    {
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position)
        {
            // The transform moves at once, unlike the engine, where MovePosition takes effect at
            // the next physics step.
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }
    }

    /// <summary>
    /// Holds only the other collider: no contact points, impulse or relative velocity as the
    /// engine's Collision has.
    /// </summary>
    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
        }

        public Collider collider { get; private set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        static List<Collider> LiveColliders(int layerMask)
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
            {
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0)
                    list.Add(c);
            }
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        // The nearest collider box the ray meets within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var ray = new Ray(origin, direction);
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (var c in LiveColliders(layerMask))
            {
                float d;
                if (c.bounds.IntersectRay(ray, out d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var list = new List<Collider>();
            foreach (var c in LiveColliders(layerMask))
            {
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                    list.Add(c);
            }
            return list.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, ~0);
        }

        // After FixedUpdate: OnTriggerEnter/Exit between boxes that start or stop overlapping, where one is a
        // trigger and one has a Rigidbody or is a CharacterController; OnCollisionEnter likewise for solid boxes.
        internal static void Step()
        {
            // The engine also sends OnTriggerStay, OnCollisionStay and OnCollisionExit, which this
            // stub never sends.
            var colliders = LiveColliders(~0);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (SameBody(a, b) || !Moves(a) && !Moves(b) || !a.bounds.Intersects(b.bounds))
                        continue;
                    now.Add((a, b));
                    if (!s_touching.Contains((a, b)))
                        Send(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
                }
            }
            foreach (var pair in s_touching)
            {
                if (!now.Contains(pair) && pair.Item1 && pair.Item2 && (pair.Item1.isTrigger || pair.Item2.isTrigger))
                    Send(pair.Item1, pair.Item2, "OnTriggerExit");
            }
            s_touching = now;
        }

        static bool SameBody(Collider a, Collider b)
        {
            var body = a.attachedRigidbody;
            return a.gameObject == b.gameObject || body != null && body == b.attachedRigidbody;
        }

        static bool Moves(Collider c)
        {
            return c.attachedRigidbody != null || c is CharacterController;
        }

        static void Send(Collider a, Collider b, string message)
        {
            SendTo(a, b, message);
            if (a && b)
                SendTo(b, a, message);
        }

        static void SendTo(Collider self, Collider other, string message)
        {
            bool collision = message == "OnCollisionEnter";
            var argType = collision ? typeof(Collision) : typeof(Collider);
            object arg = collision ? (object)new Collision(other) : other;
            foreach (var mb in self.GetComponents<MonoBehaviour>())
            {
                if (mb.IsAlive)
                    Lifecycle.Call(mb, message, argType, arg);
            }
        }
    }
}
