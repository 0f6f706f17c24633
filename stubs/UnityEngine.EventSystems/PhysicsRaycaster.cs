// Stand-in for Unity's UnityEngine.EventSystems.PhysicsRaycaster: casts the pointer's ray from its camera against the
// 3D colliders of the stand-in's physics, nearest first.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        protected const int kNoEventMaskSet = -1;

        [SerializeField] protected LayerMask m_EventMask = kNoEventMaskSet;

        private Camera m_EventCamera;

        protected PhysicsRaycaster()
        {
        }

        public override Camera eventCamera
        {
            get
            {
                if (m_EventCamera == null) m_EventCamera = GetComponent<Camera>();
                return m_EventCamera != null ? m_EventCamera : Camera.main;
            }
        }

        public virtual int depth
        {
            get { return eventCamera != null ? (int)eventCamera.depth : 0xFFFFFF; }
        }

        public int finalEventMask
        {
            get { return eventCamera != null ? eventCamera.cullingMask & m_EventMask : kNoEventMaskSet; }
        }

        public LayerMask eventMask
        {
            get { return m_EventMask; }
            set { m_EventMask = value; }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var cam = eventCamera;
            if (cam == null) return;
            var ray = cam.ScreenPointToRay(eventData.position);
            // Unity limits the ray to the camera's clip-plane range and skips screen points
            // outside the camera's viewport. This stub casts to infinity from any position.
            var hits = Physics.RaycastAll(ray, float.PositiveInfinity, finalEventMask);
            var sorted = new List<RaycastHit>(hits);
            sorted.Sort((a, b) => a.distance.CompareTo(b.distance));
            foreach (var hit in sorted)
            {
                if (hit.collider == null) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit.collider.gameObject,
                    module = this,
                    distance = hit.distance,
                    worldPosition = hit.point,
                    worldNormal = hit.normal,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count,
                    sortingLayer = 0,
                    sortingOrder = 0
                });
            }
        }
    }
}
