// Stand-in for Unity's UnityEngine.Physics: ray and sphere casts against the 3D colliders that exist (active,
// enabled, on a layer in the mask), nearest first. Boxes are axis-aligned in world space (see Collider).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray) => Raycast(ray, out _, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask).ToArray();

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, radius, maxDistance, layerMask).ToArray();

        // A sphere cast is a ray cast against each box grown by the radius.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit>();
            Collider.s_All.RemoveAll(c => !c);
            foreach (var c in Collider.s_All.ToArray())
            {
                if (!c.Queryable(layerMask, queriesHitTriggers)) continue;
                // Every collider is tested as its bounds box, whatever its shape; Unity hits
                // sphere, capsule and mesh colliders on their real surface.
                var b = c.bounds;
                var grow = new Vector3(radius, radius, radius);
                float dist;
                Vector3 normal;
                // A ray that starts inside a box hits it here at distance 0 with a zero normal.
                // Unity's ray casts skip colliders that contain the origin, and its sphere casts
                // give such colliders a normal against the sweep and a zero point.
                if (!SlabTest3D(origin, dir, b.min - grow, b.max + grow, out dist, out normal)) continue;
                if (dist > maxDistance) continue;
                var p = origin + dir * dist;
                hits.Add(new RaycastHit { m_Collider = c, distance = dist, point = p - normal * radius, normal = normal });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Ray against an axis-aligned box: entry distance (0 if the origin is inside) and the face normal.
        internal static bool SlabTest3D(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            float tMin = 0f, tMax = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0f;
            for (var axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis]) return false;
                    continue;
                }
                var inv = 1f / d[axis];
                var t1 = (min[axis] - o[axis]) * inv;
                var t2 = (max[axis] - o[axis]) * inv;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = Vector3.zero;
                    normal[axis] = d[axis] > 0f ? -1f : 1f;
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = tMin;
            return true;
        }

        internal static bool SlabTest2D(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float distance, out Vector2 normal)
        {
            Vector3 n3;
            var ok = SlabTest3D(new Vector3(o.x, o.y, 0f), new Vector3(d.x, d.y, 0f), new Vector3(min.x, min.y, -1f), new Vector3(max.x, max.y, 1f), out distance, out n3);
            normal = new Vector2(n3.x, n3.y);
            return ok;
        }
    }
}
