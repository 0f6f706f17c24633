// Stand-in for Unity UI Extensions' UIPrimitiveBase: the base of its drawn primitives (a sprite, a resolution mode and
// the raycast alpha threshold). The game's own ResolutionMode enum is used.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class UIPrimitiveBase : MaskableGraphic, ILayoutElement, ICanvasRaycastFilter
    {
        [SerializeField] private Sprite m_Sprite;
        [System.NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private ResolutionMode m_improveResolution;
        [SerializeField] protected float m_Resolution;
        [SerializeField] private bool m_useNativeSize;

        internal float m_EventAlphaThreshold = 1;

        protected UIPrimitiveBase()
        {
            useLegacyMeshGeneration = false;
        }

        protected bool useLegacyMeshGeneration { get; set; }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return activeSprite; }
            set
            {
                if (m_OverrideSprite == value) return;
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        protected Sprite activeSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
        }

        public float eventAlphaThreshold
        {
            get { return m_EventAlphaThreshold; }
            set { m_EventAlphaThreshold = value; }
        }

        public ResolutionMode ImproveResolution
        {
            get { return m_improveResolution; }
            set { m_improveResolution = value; SetAllDirty(); }
        }

        public float Resoloution
        {
            get { return m_Resolution; }
            set { m_Resolution = value; SetAllDirty(); }
        }

        public bool UseNativeSize
        {
            get { return m_useNativeSize; }
            set { m_useNativeSize = value; SetAllDirty(); }
        }

        public override Texture mainTexture
        {
            get
            {
                if (activeSprite == null)
                {
                    if (material != null && material.mainTexture != null) return material.mainTexture;
                    return base.mainTexture;
                }
                return activeSprite.texture;
            }
        }

        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = activeSprite != null ? activeSprite.pixelsPerUnit : 100f;
                float referencePixelsPerUnit = canvas != null ? canvas.referencePixelsPerUnit : 100f;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        // Four vertices of a quad with the given positions and UVs.
        protected UIVertex[] SetVbo(Vector2[] vertices, Vector2[] uvs)
        {
            var vbo = new UIVertex[4];
            for (int i = 0; i < vertices.Length; i++)
            {
                var vert = UIVertex.simpleVert;
                vert.color = color;
                vert.position = vertices[i];
                vert.uv0 = uvs[i];
                vbo[i] = vert;
            }
            return vbo;
        }

        // Points between each pair of the given points, as many as the resolution mode asks for.
        protected Vector2[] IncreaseResolution(Vector2[] input)
        {
            if (m_improveResolution == ResolutionMode.None || input == null || input.Length < 2 || m_Resolution <= 0f) return input;
            var outputList = new List<Vector2>();
            float totalDistance = 0f;
            for (int i = 0; i < input.Length - 1; i++) totalDistance += Vector2.Distance(input[i], input[i + 1]);
            for (int i = 0; i < input.Length - 1; i++)
            {
                var p1 = input[i];
                var p2 = input[i + 1];
                outputList.Add(p1);
                float segmentDistance = Vector2.Distance(p1, p2);
                int steps = m_improveResolution == ResolutionMode.PerLine
                    ? Mathf.Max(1, Mathf.RoundToInt(m_Resolution * segmentDistance / Mathf.Max(totalDistance, 1e-5f)))
                    : Mathf.Max(1, Mathf.RoundToInt(segmentDistance / m_Resolution));
                for (int s = 1; s < steps; s++) outputList.Add(Vector2.Lerp(p1, p2, (float)s / steps));
            }
            outputList.Add(input[input.Length - 1]);
            return outputList.ToArray();
        }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return 0; } }

        public virtual float preferredWidth
        {
            get { return activeSprite == null ? 0 : activeSprite.rect.size.x / pixelsPerUnit; }
        }

        public virtual float flexibleWidth { get { return -1; } }

        public virtual float minHeight { get { return 0; } }

        public virtual float preferredHeight
        {
            get { return activeSprite == null ? 0 : activeSprite.rect.size.y / pixelsPerUnit; }
        }

        public virtual float flexibleHeight { get { return -1; } }

        public virtual int layoutPriority { get { return 0; } }

        // No pixels are read: with a threshold at or below 1 the whole rect takes events.
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            // Below 1, UI Extensions samples the sprite's alpha at the point and compares it with
            // the threshold; here every point passes.
            return m_EventAlphaThreshold <= 1f;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }
    }
}
