// Stand-in for Unity's 3D physics queries: Collider, BoxCollider, MeshCollider, RaycastHit and Physics.Raycast.
using System.Collections.Generic;

namespace UnityEngine
{
    // A box in its transform's frame (position, rotation, lossy scale), as Unity treats a BoxCollider.
    public class Collider : Behaviour
    {
        internal static readonly List<Collider> Enabled = new List<Collider>();

        internal virtual Vector3 boxCenter => Vector3.zero;
        internal virtual Vector3 boxSize => Vector3.one;

        void OnEnable() { if (!Enabled.Contains(this)) Enabled.Add(this); }
        void OnDisable() => Enabled.Remove(this);

        // Distance along the ray (unit direction) to where it enters the box; a ray starting inside does not hit.
        internal bool Raycast(Vector3 origin, Vector3 direction, out float distance)
        {
            var inverse = Quaternion.Inverse(transform.rotation);
            var scale = transform.lossyScale;
            var center = Vector3.Scale(boxCenter, scale);
            var half = Vector3.Scale(boxSize, scale) * 0.5f;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            var o = inverse * (origin - transform.position);
            var d = inverse * direction;
            if (!Physics.RayBox(o, d, center - half, center + half, 3, out distance) || distance < 0f) return false;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 boxCenter => center;
        internal override Vector3 boxSize => size;
    }

    // Counts as the unit box scaled by its transform.
    public class MeshCollider : Collider { }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        // Nearest hit among active enabled colliders on the mask's layers (triggers included).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            if (direction.sqrMagnitude == 0f) return false;
            bool found = false;
            float nearest = 0f;
            foreach (var c in Enabled(layerMask))
            {
                if (!c.Raycast(origin, direction, out float t) || t > maxDistance || found && t >= nearest) continue;
                hitInfo = new RaycastHit { point = origin + direction * t };
                nearest = t;
                found = true;
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        static IEnumerable<Collider> Enabled(int layerMask)
        {
            foreach (var c in Collider.Enabled.ToArray())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.isActiveAndEnabled) yield return c;
        }

        // Slab test of a ray against the box min..max on the first `dims` axes. distance is where the ray enters
        // (negative when it starts inside); false when it misses.
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, int dims, out float distance)
        {
            distance = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < dims; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-7f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                if (t1 > distance) distance = t1;
                if (t2 < exit) exit = t2;
            }
            return distance <= exit && exit >= 0f;
        }
    }
}
