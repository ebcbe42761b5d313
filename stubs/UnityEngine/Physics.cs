// Stands in for the Unity engine: plain physics where every collider is a box placed through its transform.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 worldCenter;
        Vector3[] axes;

        /// <summary>
        /// Reads the box's place in the world from its transform.
        /// </summary>
        internal void Place()
        {
            Quaternion rotation = transform.rotation;
            worldCenter = transform.position + rotation * center;
            axes = new[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward };
        }

        float Extent(Vector3 axis)
        {
            return (Mathf.Abs(Vector3.Dot(axes[0], axis)) * size.x + Mathf.Abs(Vector3.Dot(axes[1], axis)) * size.y + Mathf.Abs(Vector3.Dot(axes[2], axis)) * size.z) / 2f;
        }

        /// <summary>
        /// Whether the two placed boxes overlap: no axis of either box, nor any cross of two, parts them.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            Vector3 between = other.worldCenter - worldCenter;
            if (between.magnitude > (size.magnitude + other.size.magnitude) / 2f)
                return false;
            var separating = axes.Concat(other.axes).Concat(axes.SelectMany(a => other.axes.Select(b => Vector3.Cross(a, b))));
            return !separating.Any(axis => axis.sqrMagnitude > 1e-6f && Mathf.Abs(Vector3.Dot(between, axis)) > Extent(axis) + other.Extent(axis));
        }

        /// <summary>
        /// The distance along the ray to the box's surface; false when it misses or starts inside.
        /// </summary>
        internal bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            Place();
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 start = inverse * (origin - worldCenter), way = inverse * direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float a = (-size[i] / 2f - start[i]) / way[i], b = (size[i] / 2f - start[i]) / way[i];
                near = MathF.Max(near, MathF.Min(a, b));
                far = MathF.Min(far, MathF.Max(a, b));
            }
            distance = near;
            return near > 0f && near <= far;
        }
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider { }

    public class CharacterController : Collider
    {
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += speed * Time.deltaTime;
            return true;
        }
    }

    public enum ForceMode { VelocityChange }

    /// <summary>
    /// A kinematic body stays where it is put; any other falls under gravity, without collisions.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>
        /// The nearest box along the ray within reach whose layer is in the mask, triggers included.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (Collider collider in Host.Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0).ToList())
            {
                if (collider.Raycast(origin, direction.normalized, out float distance) && distance <= hitInfo.distance)
                    hitInfo = new RaycastHit { transform = collider.transform, distance = distance };
            }
            return hitInfo.transform != null;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// The project's layer names by number, set by the host as Unity's project settings hold them.
        /// </summary>
        public static readonly string[] layerNames = new string[32];

        public static int GetMask(params string[] names)
        {
            return names.Select(n => Array.IndexOf(layerNames, n)).Where(l => l >= 0).Sum(l => 1 << l);
        }
    }
}
