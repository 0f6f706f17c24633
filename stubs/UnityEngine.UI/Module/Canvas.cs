// Stand-in for Unity's UnityEngine.Canvas: render mode, camera, sorting and scale factor. A root canvas places its own
// RectTransform as Unity drives it: screen-sized in pixels (overlay), or on the camera's plane at planeDistance
// (screen space - camera), so RectTransformUtility's conversions give screen points. Nothing is drawn.
// Canvas.ForceUpdateCanvases (and willRenderCanvases) runs the pending layout and mesh rebuilds of the UI stand-ins.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        public static event WillRenderCanvases willRenderCanvases;

        private static readonly List<Canvas> s_Canvases = new List<Canvas>();

        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        private Camera m_WorldCamera;
        private float m_PlaneDistance = 100f;
        private float m_ScaleFactor = 1f;

        // The canvases update after LateUpdate each frame, as Unity updates them before rendering.
        static Canvas()
        {
            UnityEngine.StandIn.Host.LateUpdating += ForceUpdateCanvases;
        }

        public Canvas()
        {
            s_Canvases.Add(this);
        }

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; UpdateRootTransformStandIn(); }
        }

        public Camera worldCamera
        {
            get { return m_WorldCamera; }
            set { m_WorldCamera = value; UpdateRootTransformStandIn(); }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set { m_PlaneDistance = value; UpdateRootTransformStandIn(); }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value > 0f ? value : m_ScaleFactor; UpdateRootTransformStandIn(); }
        }

        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        /// <summary>
        /// This stub keeps sortingLayerID separate from sortingLayerName, so setting one leaves the
        /// other unchanged. In Unity both name the same sorting layer, and setting either one
        /// updates the other.
        /// </summary>
        public int sortingLayerID { get; set; }

        public bool pixelPerfect { get; set; }

        public float referencePixelsPerUnit { get; set; } = 100f;

        public int targetDisplay { get; set; }

        public bool isRootCanvas
        {
            get
            {
                var t = transform == null ? null : transform.parent;
                while (t != null)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled) return false;
                    t = t.parent;
                }
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                var t = transform == null ? null : transform.parent;
                while (t != null)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled) root = c;
                    t = t.parent;
                }
                return root;
            }
        }

        // The camera UI events and conversions use for this canvas: none for overlay (screen pixels).
        internal Camera EventCameraStandIn
        {
            get
            {
                var root = rootCanvas;
                if (root.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                if (root.renderMode == RenderMode.ScreenSpaceCamera && root.worldCamera == null) return null;
                return root.worldCamera != null ? root.worldCamera : Camera.main;
            }
        }

        private void OnEnable()
        {
            UpdateRootTransformStandIn();
        }

        // Places a root screen-space canvas where Unity keeps it.
        internal void UpdateRootTransformStandIn()
        {
            var rt = transform as RectTransform;
            if (rt == null || !isRootCanvas) return;
            if (m_RenderMode == RenderMode.WorldSpace) return;

            float width = Screen.width;
            float height = Screen.height;
            if (width <= 0f || height <= 0f) return;
            float s = m_ScaleFactor;

            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(width / s, height / s);

            if (m_RenderMode == RenderMode.ScreenSpaceCamera && m_WorldCamera != null)
            {
                var cam = m_WorldCamera;
                float worldHeight = cam.orthographic
                    ? 2f * cam.orthographicSize
                    : 2f * m_PlaneDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float unit = worldHeight / height * s;
                rt.localScale = new Vector3(unit, unit, unit);
                rt.rotation = cam.transform.rotation;
                rt.position = cam.transform.position + cam.transform.forward * m_PlaneDistance;
            }
            else
            {
                rt.localScale = new Vector3(s, s, s);
                rt.rotation = Quaternion.identity;
                rt.position = new Vector3(width * 0.5f, height * 0.5f, 0f);
            }
        }

        public static void ForceUpdateCanvases()
        {
            s_Canvases.RemoveAll(c => c == null);
            foreach (var c in s_Canvases.ToArray())
                if (c != null && c.isActiveAndEnabled) c.UpdateRootTransformStandIn();
            var handler = willRenderCanvases;
            if (handler != null) handler();
        }
    }
}
