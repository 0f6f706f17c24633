// Stand-in for Unity's UnityEngine.Collider2D, BoxCollider2D and CircleCollider2D: 2D shapes that the Physics2D
// queries test against. Kept simple: a box is axis-aligned in world space (its offset and size scaled by the
// transform's lossy scale, rotation ignored), a circle is scaled by the larger of x and y. A bare Collider2D
// (a blank placeholder) is a 1 x 1 box, the default of a box collider. No physics is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_All = new List<Collider2D>();

        [SerializeField] Vector2 m_Offset;
        [SerializeField] bool m_IsTrigger;

        public Collider2D()
        {
            s_All.Add(this);
        }

        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        internal Vector2 WorldCenter
        {
            get
            {
                var t = transform;
                if (t == null) return m_Offset;
                var s = t.lossyScale;
                var p = t.position;
                return new Vector2(p.x + m_Offset.x * s.x, p.y + m_Offset.y * s.y);
            }
        }

        internal Vector2 Scale2
        {
            get
            {
                var s = transform != null ? transform.lossyScale : Vector3.one;
                return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal virtual Vector2 LocalSize => Vector2.one;

        // World-space half sizes of the shape's box.
        internal virtual Vector2 HalfExtents
        {
            get
            {
                var sc = Scale2;
                return new Vector2(LocalSize.x * sc.x * 0.5f, LocalSize.y * sc.y * 0.5f);
            }
        }

        public Bounds bounds => new Bounds(WorldCenter, (Vector3)(HalfExtents * 2f));

        public virtual bool OverlapPoint(Vector2 point)
        {
            var c = WorldCenter;
            var h = HalfExtents;
            return Math.Abs(point.x - c.x) <= h.x && Math.Abs(point.y - c.y) <= h.y;
        }

        // Distance along the normalized direction where the ray enters the shape (0 when it starts inside).
        internal virtual bool RayEnter(Vector2 origin, Vector2 dir, out float distance, out Vector2 normal)
        {
            var c = WorldCenter;
            var h = HalfExtents;
            return Physics.SlabTest2D(origin, dir, c - h, c + h, out distance, out normal);
        }

        internal bool Queryable(int layerMask, bool hitTriggers)
        {
            if (!this || !isActiveAndEnabled) return false;
            if (m_IsTrigger && !hitTriggers) return false;
            return (layerMask & (1 << gameObject.layer)) != 0;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override Vector2 LocalSize => m_Size;
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get => m_Radius; set => m_Radius = value; }

        float WorldRadius => m_Radius * Math.Max(Scale2.x, Scale2.y);

        internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);

        public override bool OverlapPoint(Vector2 point) => (point - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius;

        internal override bool RayEnter(Vector2 origin, Vector2 dir, out float distance, out Vector2 normal)
        {
            var c = WorldCenter;
            var r = WorldRadius;
            var m = origin - c;
            normal = Vector2.zero;
            distance = 0f;
            if (m.sqrMagnitude <= r * r) return true;
            var b = Vector2.Dot(m, dir);
            var cc = m.sqrMagnitude - r * r;
            if (b > 0f) return false;
            var disc = b * b - cc;
            if (disc < 0f) return false;
            distance = -b - (float)Math.Sqrt(disc);
            normal = (origin + dir * distance - c).normalized;
            return true;
        }
    }
}
