// Stand-in for Unity's UnityEngine.RaycastHit and RaycastHit2D: what a physics query hit, where and how far along.
namespace UnityEngine
{
    /// <summary>
    /// Only RaycastHit2D converts to bool: true when its collider tests true.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        public Transform transform => m_Collider ? m_Collider.transform : null;
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;

        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider => m_Collider;
        public Transform transform => m_Collider ? m_Collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider;
    }
}
