// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: finds the graphics of its canvas under a screen point (active,
// raycast targets, the point inside their rect, every raycast filter above them agreeing), topmost first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        [SerializeField] private bool m_IgnoreReversedGraphics = true;
        /// <summary>
        /// Raycast never reads this setting. Unity casts a physics ray so that 2D or 3D colliders
        /// in front of the canvas can block the hits.
        /// </summary>
        [SerializeField] private BlockingObjects m_BlockingObjects = BlockingObjects.None;

        private Canvas m_Canvas;

        protected GraphicRaycaster()
        {
        }

        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }

        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }

        private Canvas canvas
        {
            get
            {
                if (m_Canvas == null) m_Canvas = GetComponent<Canvas>();
                return m_Canvas;
            }
        }

        public override int sortOrderPriority
        {
            get
            {
                if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay) return canvas.sortingOrder;
                return base.sortOrderPriority;
            }
        }

        public override int renderOrderPriority
        {
            get
            {
                if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay) return canvas.sortingOrder;
                return base.renderOrderPriority;
            }
        }

        public override Camera eventCamera
        {
            get { return canvas == null ? null : canvas.EventCameraStandIn; }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null || !c.isActiveAndEnabled) return;
            var cam = eventCamera;
            Vector2 pointerPosition = eventData.position;

            // The graphics drawn by this canvas (not by a nested one), in drawing order.
            var hits = new List<KeyValuePair<Graphic, int>>();
            int depth = 0;
            foreach (var g in c.GetComponentsInChildren<Graphic>())
            {
                // Unity takes each graphic's renderer depth and skips graphics whose depth is -1
                // or whose renderer is culled. Here the depth is the position in
                // GetComponentsInChildren order, and graphics of nested canvases also take up
                // numbers.
                int d = depth++;
                if (g.canvas != c) continue;
                if (!g.raycastTarget || !g.isActiveAndEnabled) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, pointerPosition, cam)) continue;
                if (!g.Raycast(pointerPosition, cam)) continue;
                hits.Add(new KeyValuePair<Graphic, int>(g, d));
            }
            hits.Sort((a, b) => b.Value.CompareTo(a.Value));

            foreach (var hit in hits)
            {
                var go = hit.Key.gameObject;
                var t = go.transform;
                if (m_IgnoreReversedGraphics)
                {
                    Vector3 dir = cam == null ? Vector3.forward : cam.transform.rotation * Vector3.forward;
                    if (Vector3.Dot(dir, t.rotation * Vector3.forward) <= 0) continue;
                }

                float distance = 0f;
                Vector3 worldPosition = t.position;
                if (cam != null && c.renderMode != RenderMode.ScreenSpaceOverlay)
                {
                    var ray = cam.ScreenPointToRay(pointerPosition);
                    Vector3 forward = t.rotation * Vector3.forward;
                    float denom = Vector3.Dot(forward, ray.direction);
                    if (Mathf.Abs(denom) > 1e-6f)
                        distance = Vector3.Dot(forward, t.position - ray.origin) / denom;
                    if (distance < 0) continue;
                    worldPosition = ray.origin + ray.direction * distance;
                }

                resultAppendList.Add(new RaycastResult
                {
                    gameObject = go,
                    module = this,
                    distance = distance,
                    screenPosition = pointerPosition,
                    worldPosition = worldPosition,
                    worldNormal = -(t.rotation * Vector3.forward),
                    index = resultAppendList.Count,
                    depth = hit.Value,
                    sortingLayer = c.sortingLayerID,
                    sortingOrder = c.sortingOrder,
                });
            }
        }
    }
}
