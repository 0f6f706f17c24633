// Stand-in for Unity's UnityEngine.Collider and BoxCollider: 3D shapes that the Physics queries test against.
// Kept simple: a box is axis-aligned in world space (its centre placed by the transform, its size scaled by the
// lossy scale, rotation ignored). A bare Collider (a blank placeholder) is a 1 x 1 x 1 box. No physics is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> s_All = new List<Collider>();

        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public Collider()
        {
            s_All.Add(this);
        }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;

        public Bounds bounds
        {
            get
            {
                var t = transform;
                if (t == null) return new Bounds(LocalCenter, LocalSize);
                var s = t.lossyScale;
                var size = new Vector3(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y), Math.Abs(LocalSize.z * s.z));
                return new Bounds(t.TransformPoint(LocalCenter), size);
            }
        }

        internal bool Queryable(int layerMask, bool hitTriggers)
        {
            if (!this || !m_Enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
            if (m_IsTrigger && !hitTriggers) return false;
            return (layerMask & (1 << gameObject.layer)) != 0;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override Vector3 LocalCenter => m_Center;
        internal override Vector3 LocalSize => m_Size;
    }
}
