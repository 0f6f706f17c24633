// Stand-in for Unity's UnityEngine.Physics2D: ray casts and point tests against the 2D colliders that exist
// (active, enabled, on a layer in the mask, with a transform z between minDepth and maxDepth). A ray of zero
// direction tests the point at its origin. Hits come nearest first, then by z (nearest the camera first).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each query scans every Collider2D constructed so far, after pruning destroyed ones from the
    /// shared list, rather than using a physics engine's broad phase as Unity does. OverlapPoint
    /// and OverlapPointAll run the same cast with a zero direction, so they share its filtering and
    /// order.
    /// </summary>
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers { get; set; } = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = Cast(origin, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(origin, direction, distance, layerMask, minDepth, maxDepth).ToArray();

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = Cast(point, Vector2.zero, 0f, layerMask, minDepth, maxDepth);
            return hits.Count > 0 ? hits[0].collider : null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(point, Vector2.zero, 0f, layerMask, minDepth, maxDepth).ConvertAll(h => h.collider).ToArray();

        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float maxDistance, int layerMask, float minDepth, float maxDepth)
        {
            var found = new List<KeyValuePair<float, RaycastHit2D>>();
            var pointTest = direction.sqrMagnitude < 1e-12f;
            var dir = pointTest ? Vector2.zero : direction.normalized;
            Collider2D.s_All.RemoveAll(c => !c);
            foreach (var c in Collider2D.s_All.ToArray())
            {
                if (!c.Queryable(layerMask, queriesHitTriggers)) continue;
                var z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                float dist = 0f;
                var normal = Vector2.zero;
                if (pointTest)
                {
                    if (!c.OverlapPoint(origin)) continue;
                }
                else
                {
                    if (!c.RayEnter(origin, dir, out dist, out normal) || dist > maxDistance) continue;
                }
                var hit = new RaycastHit2D
                {
                    m_Collider = c,
                    point = origin + dir * dist,
                    normal = normal,
                    distance = dist,
                    fraction = float.IsPositiveInfinity(maxDistance) || maxDistance <= 0f ? 0f : dist / maxDistance
                };
                found.Add(new KeyValuePair<float, RaycastHit2D>(z, hit));
            }
            found.Sort((a, b) =>
            {
                var d = a.Value.distance.CompareTo(b.Value.distance);
                return d != 0 ? d : a.Key.CompareTo(b.Key);
            });
            return found.ConvertAll(kv => kv.Value);
        }
    }
}
