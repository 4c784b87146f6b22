// Stand-in for the Unity engine: camera, renderers, animator, rigid bodies, and boxes along the
// axes for triggers and rays.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class Animator : Behaviour
    {
    }

    public class Rigidbody : Component
    {
    }

    /// <summary>Its positions are in world space.</summary>
    public class LineRenderer : Component
    {
        public bool enabled = true;
        Vector3[] positions = new Vector3[2];

        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// These bounds ignore the transform's rotation and scale, unlike Unity, where a box
        /// collider turns and scales with its transform.
        /// </summary>
        internal Vector3 min => transform.position + center - size / 2f;
        internal Vector3 max => transform.position + center + size / 2f;

        internal bool Overlaps(BoxCollider other)
        {
            for (int axis = 0; axis < 3; axis++)
            {
                if (min[axis] >= other.max[axis] || other.min[axis] >= max[axis])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Where the ray enters this box; a ray that starts inside does not hit it.</summary>
        internal bool Entry(Vector3 origin, Vector3 direction, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-9f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float a = (min[axis] - origin[axis]) / direction[axis];
                float b = (max[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            distance = near;
            return near >= 0f && near <= far;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>Hits the nearest active box along the ray within the distance, triggers included.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var unit = direction.normalized;
            if (unit == Vector3.zero)
            {
                return false;
            }
            // Only BoxColliders are tested here, while Unity's raycast hits colliders of every
            // shape.
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (box.Entry(origin, unit, out float distance) && distance <= maxDistance
                    && (hitInfo.transform == null || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { transform = box.transform, distance = distance };
                }
            }
            return hitInfo.transform != null;
        }
    }
}
