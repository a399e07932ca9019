// Stand-in for Unity's engine (UnityEngine): there is no physics simulation (bodies keep their settings); a ray hits the nearest
// enabled box or sphere collider of the active objects in the ray's layers (as Unity, not one that the ray starts inside).
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float nearest = maxDistance;
            foreach (var collider in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                // in the collider's own space (its scale and rotation), where the ray's parameter stays the world distance
                var t = collider.transform;
                Vector3 origin = t.InverseTransformPoint(ray.origin), direction = t.InverseTransformPoint(ray.origin + ray.direction) - origin;
                float distance = collider is BoxCollider box ? EnterBox(origin - box.center, direction, box.size * 0.5f)
                    : collider is SphereCollider sphere ? EnterSphere(origin - sphere.center, direction, sphere.radius) : -1f;
                if (distance < 0f || distance > nearest) continue;
                nearest = distance;
                // The hit's normal stays zero here, unlike Unity, which fills in the surface
                // normal at the hit point.
                hitInfo = new RaycastHit { collider = collider, distance = distance, point = ray.GetPoint(distance) };
            }
            return hitInfo.collider != null;
        }

        // where the ray enters the box around the origin (slabs), or -1
        static float EnterBox(Vector3 o, Vector3 d, Vector3 half)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Approximately(d[axis], 0f))
                {
                    if (Mathf.Abs(o[axis]) > half[axis]) return -1f;
                    continue;
                }
                float a = (-half[axis] - o[axis]) / d[axis], b = (half[axis] - o[axis]) / d[axis];
                enter = Mathf.Max(enter, Mathf.Min(a, b));
                exit = Mathf.Min(exit, Mathf.Max(a, b));
            }
            return enter >= 0f && enter <= exit ? enter : -1f;
        }

        static float EnterSphere(Vector3 o, Vector3 d, float radius)
        {
            float a = Vector3.Dot(d, d), b = 2f * Vector3.Dot(o, d), c = Vector3.Dot(o, o) - radius * radius, disc = b * b - 4f * a * c;
            if (disc < 0f || c < 0f) return -1f;
            float enter = (-b - Mathf.Sqrt(disc)) / (2f * a);
            return enter >= 0f ? enter : -1f;
        }

        /// <summary>
        /// Always returns an empty array here, unlike Unity, which returns every collider the swept
        /// sphere touches along the ray.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius) { return new RaycastHit[0]; }
    }
}
