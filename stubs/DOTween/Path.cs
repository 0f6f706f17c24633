// Stand-in for DOTween's DG.Tweening.Plugins.Core.PathCore.Path and DG.Tweening.Plugins.PathPlugin:
// a path through waypoints (straight segments, Catmull-Rom curve, or cubic Bezier with control
// points), walked at constant speed by arc length.
using System.Collections.Generic;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        public PathType type;
        public int subdivisionsXSegment;
        public Vector3[] wps;

        // Points of the walked curve and the running length at each.
        Vector3[] samples;
        float[] lengths;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            this.subdivisionsXSegment = subdivisionsXSegment < 1 ? 1 : subdivisionsXSegment;
            wps = waypoints ?? new Vector3[0];
        }

        public float length => lengths == null || lengths.Length == 0 ? 0f : lengths[lengths.Length - 1];

        // The path the tween walks: from where the target is when the tween starts, through the waypoints.
        internal Path StartingAt(Vector3 start)
        {
            Path p = new Path(type, wps, subdivisionsXSegment);
            List<Vector3> points = new List<Vector3> { start };
            points.AddRange(wps);
            p.Build(points);
            return p;
        }

        void Build(List<Vector3> points)
        {
            List<Vector3> curve = new List<Vector3>();
            int steps = type == PathType.Linear ? 1 : subdivisionsXSegment;
            if (type == PathType.CubicBezier)
            {
                // After the start come groups of three: waypoint, control point out of the previous
                // point, control point into the waypoint.
                curve.Add(points[0]);
                Vector3 from = points[0];
                for (int i = 1; i + 2 < points.Count; i += 3)
                {
                    Vector3 to = points[i], c1 = points[i + 1], c2 = points[i + 2];
                    for (int s = 1; s <= steps; s++) curve.Add(Bezier(from, c1, c2, to, (float)s / steps));
                    from = to;
                }
            }
            else
            {
                curve.Add(points[0]);
                for (int i = 0; i + 1 < points.Count; i++)
                {
                    if (type == PathType.Linear)
                    {
                        curve.Add(points[i + 1]);
                        continue;
                    }
                    Vector3 p0 = points[i > 0 ? i - 1 : i];
                    Vector3 p1 = points[i];
                    Vector3 p2 = points[i + 1];
                    Vector3 p3 = points[i + 2 < points.Count ? i + 2 : i + 1];
                    for (int s = 1; s <= steps; s++) curve.Add(CatmullRom(p0, p1, p2, p3, (float)s / steps));
                }
            }
            samples = curve.ToArray();
            lengths = new float[samples.Length];
            for (int i = 1; i < samples.Length; i++)
                lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
        }

        // The point at a fraction (0..1) of the path's length.
        public Vector3 GetPoint(float perc)
        {
            if (samples == null || samples.Length == 0) return Vector3.zero;
            if (samples.Length == 1 || length <= 0f) return perc <= 0f ? samples[0] : samples[samples.Length - 1];
            float distance = perc * length;
            if (distance <= 0f)
            {
                // An eased value below 0 runs on past the start along the first segment.
                Vector3 dir = samples[1] - samples[0];
                float seg = lengths[1];
                return seg > 0f ? samples[0] + dir * (distance / seg) : samples[0];
            }
            for (int i = 1; i < samples.Length; i++)
            {
                if (distance <= lengths[i] || i == samples.Length - 1)
                {
                    float seg = lengths[i] - lengths[i - 1];
                    float f = seg > 0f ? (distance - lengths[i - 1]) / seg : 1f;
                    return samples[i - 1] + (samples[i] - samples[i - 1]) * f;
                }
            }
            return samples[samples.Length - 1];
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
        }

        static Vector3 Bezier(Vector3 p0, Vector3 c1, Vector3 c2, Vector3 p1, float t)
        {
            float u = 1f - t;
            return p0 * (u * u * u) + c1 * (3f * u * u * t) + c2 * (3f * u * t * t) + p1 * (t * t * t);
        }
    }
}

namespace DG.Tweening.Plugins
{
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;

    // Builds the tween that moves a position along a Path.
    public static class PathPlugin
    {
        internal static TweenerCore<Vector3, Path, PathOptions> Create(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            Path end = new Path(pathType, path, resolution);
            TweenerCore<Vector3, Path, PathOptions> t = new TweenerCore<Vector3, Path, PathOptions>(getter, setter, end, duration,
                start => end.StartingAt(start), null, (from, to, eased) => from.GetPoint(eased));
            t.plugOptions.mode = pathMode;
            return t;
        }
    }
}

namespace DG.Tweening
{
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;

    public static class PathTweenExtensions
    {
        // Turns the target along its way as it moves (around Z for the 2D path modes, facing the
        // direction of travel in 3D). The direction is taken from the last step's movement.
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead,
            Vector3? forwardDirection = null, Vector3? up = null)
        {
            Transform tr = t != null ? t.target as Transform : null;
            if (tr == null || t.plugOptions.mode == PathMode.Ignore) return t;
            DOSetter<Vector3> move = t.setter;
            DOGetter<Vector3> read = t.getter;
            PathMode mode = t.plugOptions.mode;
            Vector3 upAxis = up ?? Vector3.up;
            t.setter = x =>
            {
                Vector3 before = read();
                move(x);
                Vector3 dir = x - before;
                if (dir.sqrMagnitude < 1e-10f) return;
                if (mode == PathMode.Full3D) tr.rotation = Quaternion.LookRotation(dir, upAxis);
                else tr.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
            };
            return t;
        }
    }
}
