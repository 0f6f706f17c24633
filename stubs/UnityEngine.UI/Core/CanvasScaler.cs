// Stand-in for Unity's UnityEngine.UI.CanvasScaler: works out the root canvas's scale factor from the screen size
// (constant pixel size, or scale with screen size against a reference resolution) and hands it to the Canvas.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }

        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100;
        [SerializeField] protected float m_ScaleFactor = 1;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [Range(0, 1)]
        [SerializeField] protected float m_MatchWidthOrHeight = 0;

        private Canvas m_Canvas;

        protected CanvasScaler()
        {
        }

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; Handle(); } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; Handle(); } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); Handle(); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; Handle(); } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; Handle(); } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; Handle(); } }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Canvas = GetComponent<Canvas>();
            Handle();
        }

        protected override void OnDisable()
        {
            SetScaleFactor(1);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            Handle();
        }

        protected virtual void Handle()
        {
            if (m_Canvas == null) m_Canvas = GetComponent<Canvas>();
            if (m_Canvas == null || !m_Canvas.isRootCanvas) return;
            if (m_Canvas.renderMode == RenderMode.WorldSpace)
            {
                // World-space canvases get factor 1 here and keep their referencePixelsPerUnit,
                // while Unity sets the factor from dynamicPixelsPerUnit and also sets
                // referencePixelsPerUnit.
                SetScaleFactor(1);
                return;
            }
            // ConstantPhysicalSize falls to the else branch and uses m_ScaleFactor, unlike Unity,
            // which works out that mode's factor from Screen.dpi and a physical unit.
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize) HandleScaleWithScreenSize();
            else SetScaleFactor(m_ScaleFactor);
            m_Canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
        }

        // Matching width or height is a blend in log2 space, as Unity does; expand and shrink take the smaller or
        // larger ratio.
        protected virtual void HandleScaleWithScreenSize()
        {
            var screenSize = new Vector2(Screen.width, Screen.height);
            if (screenSize.x <= 0 || screenSize.y <= 0 || m_ReferenceResolution.x <= 0 || m_ReferenceResolution.y <= 0) return;
            float factor;
            switch (m_ScreenMatchMode)
            {
                case ScreenMatchMode.Expand:
                    factor = Mathf.Min(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                    break;
                case ScreenMatchMode.Shrink:
                    factor = Mathf.Max(screenSize.x / m_ReferenceResolution.x, screenSize.y / m_ReferenceResolution.y);
                    break;
                default:
                    float logWidth = Mathf.Log(screenSize.x / m_ReferenceResolution.x, 2);
                    float logHeight = Mathf.Log(screenSize.y / m_ReferenceResolution.y, 2);
                    float logWeighted = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
                    factor = Mathf.Pow(2, logWeighted);
                    break;
            }
            SetScaleFactor(factor);
        }

        protected void SetScaleFactor(float scaleFactor)
        {
            if (m_Canvas == null) return;
            if (m_Canvas.scaleFactor != scaleFactor) m_Canvas.scaleFactor = scaleFactor;
        }
    }
}
