// Stand-in for Unity's UnityEngine.Camera: keeps its settings and converts between world, viewport and screen
// points with real maths, for an orthographic camera (the default here: a 2D game) or a perspective one.
// The screen is Screen.width x Screen.height pixels (or the target texture's size); the camera draws nothing.
// Camera.main is the enabled, active camera tagged "MainCamera", or else the first enabled, active camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();

        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_Depth;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
        RenderTexture m_TargetTexture;
        float m_Aspect = -1f;

        public Camera()
        {
            s_Cameras.Add(this);
        }

        static bool Usable(Camera c) => c && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;

        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(c => !c);
                Camera first = null;
                foreach (var c in s_Cameras)
                {
                    if (!Usable(c)) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                s_Cameras.RemoveAll(c => !c);
                return s_Cameras.FindAll(Usable).ToArray();
            }
        }

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public float depth { get => m_Depth; set => m_Depth = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
        public Rect rect { get => m_NormalizedViewPortRect; set => m_NormalizedViewPortRect = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }

        float TargetWidth => m_TargetTexture ? m_TargetTexture.width : Screen.width;
        float TargetHeight => m_TargetTexture ? m_TargetTexture.height : Screen.height;

        public Rect pixelRect => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight);
        public int pixelWidth => Math.Max(1, (int)Math.Round(pixelRect.width));
        public int pixelHeight => Math.Max(1, (int)Math.Round(pixelRect.height));

        // Width over height of the view, unless set.
        public float aspect
        {
            get => m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight;
            set => m_Aspect = value;
        }

        // Draws the view into targetTexture or the screen; nothing is drawn.
        public void Render() { }

        // ---- conversions --------------------------------------------------------------------------------

        Vector3 Position => transform != null ? transform.position : Vector3.zero;
        Quaternion Rotation => transform != null ? transform.rotation : Quaternion.identity;

        // Half the view's size at distance z along the camera's forward axis.
        Vector2 HalfExtents(float z)
        {
            float halfH = orthographic ? orthographicSize : Math.Abs(z) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfH * aspect, halfH);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(Rotation) * (position - Position);
            var half = HalfExtents(local.z);
            if (!orthographic && Math.Abs(local.z) < 1e-6f) return new Vector3(0.5f, 0.5f, local.z);
            if (!orthographic && local.z < 0f) half = -half; // behind the camera the image flips, as in a projection
            return new Vector3(local.x / (2f * half.x) + 0.5f, local.y / (2f * half.y) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var half = HalfExtents(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return Position + Rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        // z of the given point is the distance from the camera along its forward axis.
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        Ray ViewportRay(Vector3 position)
        {
            if (orthographic)
                return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Rotation * Vector3.forward);
            var near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - Position);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportRay(ScreenToViewportPoint(position));
    }
}
