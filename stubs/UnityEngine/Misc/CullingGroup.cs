// Stand-in for Unity's UnityEngine.CullingGroup, CullingGroupEvent and BoundingSphere: keeps the spheres and
// settings it is given. Every sphere is reported visible (nothing is culled), so no visibility change ever occurs
// and onStateChanged is never called.
using System;

namespace UnityEngine
{
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;

        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
    }

    public struct CullingGroupEvent
    {
        internal int m_Index;
        internal bool m_IsVisible;

        public int index => m_Index;
        public bool isVisible => m_IsVisible;
    }

    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        BoundingSphere[] m_Spheres = new BoundingSphere[0];
        int m_Count;

        public bool enabled { get; set; } = true;
        public Camera targetCamera { get; set; }
        public StateChanged onStateChanged { get; set; }

        public void SetBoundingSpheres(BoundingSphere[] array) { m_Spheres = array ?? new BoundingSphere[0]; }

        public void SetBoundingSphereCount(int count) { m_Count = Math.Max(0, Math.Min(count, m_Spheres.Length)); }

        public bool IsVisible(int index)
        {
            if (index < 0 || index >= m_Count) throw new ArgumentOutOfRangeException(nameof(index));
            return true;
        }

        public void Dispose()
        {
            onStateChanged = null;
            m_Spheres = new BoundingSphere[0];
            m_Count = 0;
        }
    }
}
