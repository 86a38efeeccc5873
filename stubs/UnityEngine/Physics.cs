// Stand-in for the game engine's cameras and physics queries: a perspective camera that turns a
// screen point into a ray, box colliders, and a raycast that finds the nearest collider hit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = (float)Screen.width / Screen.height;
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Vector3 direction = new Vector3(nx * tan * aspect, ny * tan, 1f);
            // The ray starts at the camera's position here, whereas Unity starts it on the
            // camera's near clip plane.
            return new Ray(transform.position, transform.rotation * direction);
        }

        /// <summary>The inverse of ScreenPointToRay, for the host to aim its taps.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = (float)Screen.width / Screen.height;
            float nx = local.x / local.z / (tan * aspect);
            float ny = local.y / local.z / tan;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Collider collider;
        public float distance;
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();

        public Collider()
        {
            all.Add(this);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>Slab test in the box's own space; the distance is measured in world space.</summary>
        internal bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float[] origin = { o.x, o.y, o.z };
            float[] dir = { d.x, d.y, d.z };
            float[] half = { size.x / 2f, size.y / 2f, size.z / 2f };
            // near starts at 0, so a ray whose origin lies inside a box hits that box at distance
            // 0, whereas Unity's Physics.Raycast does not detect colliders that contain its
            // origin.
            float near = 0f;
            float far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (Math.Abs(origin[i]) > half[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half[i] - origin[i]) / dir[i];
                float t2 = (half[i] - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far)
            {
                return false;
            }
            Vector3 hitPoint = transform.TransformPoint(o + d * near + center);
            distance = (hitPoint - ray.origin).magnitude;
            return true;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest active box collider on a layer of the mask that the ray crosses within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider collider in Collider.all)
            {
                BoxCollider box = collider as BoxCollider;
                float distance;
                // Only box colliders are tested here, while Unity's raycast also hits the other
                // collider types.
                if (box == null || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (box.Intersect(ray, out distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo.transform = box.transform;
                    hitInfo.collider = box;
                    hitInfo.distance = distance;
                }
            }
            return found;
        }
    }
}
