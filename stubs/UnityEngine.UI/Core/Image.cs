// Stand-in for Unity's UnityEngine.UI.Image: a sprite shown in a rect, with its type (simple, sliced, tiled, filled),
// fill settings and native size. The mesh is built from the sprite's rect, borders and UVs (radial fills and tiling
// give the whole quad); nothing is drawn.
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic, ICanvasRaycastFilter, ILayoutElement
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        public enum OriginHorizontal { Left = 0, Right = 1 }

        public enum OriginVertical { Bottom = 0, Top = 1 }

        public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }

        public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }

        public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

        [SerializeField] private Sprite m_Sprite;
        [System.NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect = false;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;
        [SerializeField] private bool m_UseSpriteMesh;
        [SerializeField] private float m_PixelsPerUnitMultiplier = 1f;
        private float m_AlphaHitTestMinimumThreshold;

        protected Image()
        {
        }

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

        private Sprite activeSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
        }

        public Type type
        {
            get { return m_Type; }
            set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { if (m_PreserveAspect == value) return; m_PreserveAspect = value; SetVerticesDirty(); }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set { if (m_FillCenter == value) return; m_FillCenter = value; SetVerticesDirty(); }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set
            {
                if (m_FillMethod == value) return;
                m_FillMethod = value;
                m_FillOrigin = 0;
                SetVerticesDirty();
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount == v) return;
                m_FillAmount = v;
                SetVerticesDirty();
            }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { if (m_FillClockwise == value) return; m_FillClockwise = value; SetVerticesDirty(); }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { if (m_FillOrigin == value) return; m_FillOrigin = value; SetVerticesDirty(); }
        }

        public bool useSpriteMesh
        {
            get { return m_UseSpriteMesh; }
            set { if (m_UseSpriteMesh == value) return; m_UseSpriteMesh = value; SetVerticesDirty(); }
        }

        public float alphaHitTestMinimumThreshold
        {
            get { return m_AlphaHitTestMinimumThreshold; }
            set { m_AlphaHitTestMinimumThreshold = value; }
        }

        public float pixelsPerUnitMultiplier
        {
            get { return m_PixelsPerUnitMultiplier; }
            set { m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); }
        }

        public bool hasBorder
        {
            get { return activeSprite != null && activeSprite.border.sqrMagnitude > 0f; }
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

        protected float multipliedPixelsPerUnit
        {
            get { return pixelsPerUnit * m_PixelsPerUnitMultiplier; }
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

        public override Material material
        {
            // Unity returns its ETC1 default material when the sprite has an associated
            // alpha-split texture. Here the plain default material is used.
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { base.material = value; }
        }

        // The sprite's rect size in canvas units.
        public override void SetNativeSize()
        {
            var s = activeSprite;
            if (s == null) return;
            float w = s.rect.width / pixelsPerUnit;
            float h = s.rect.height / pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
            SetAllDirty();
        }

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            // No pixels are read: with a hit-test threshold the whole rect counts as opaque.
            if (m_AlphaHitTestMinimumThreshold > 1f) return false;
            return true;
        }

        // The sprite's UV rectangle inside its borders: (xMin, yMin, xMax, yMax).
        private static Vector4 InnerUV(Sprite s)
        {
            if (s == null || s.texture == null || s.texture.width <= 0 || s.texture.height <= 0) return new Vector4(0f, 0f, 1f, 1f);
            float w = s.texture.width, h = s.texture.height;
            var r = s.rect;
            var b = s.border;
            return new Vector4((r.x + b.x) / w, (r.y + b.y) / h, (r.x + r.width - b.z) / w, (r.y + r.height - b.w) / h);
        }

        private Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
        {
            // Unity first trims the rect by the sprite's padding from DataUtility.GetPadding. This
            // stub starts from the whole rect, so a sprite with transparent padding fills it
            // entirely.
            var r = GetPixelAdjustedRect();
            var s = activeSprite;
            if (shouldPreserveAspect && s != null && s.rect.width > 0f && s.rect.height > 0f && r.width > 0f && r.height > 0f)
            {
                float spriteRatio = s.rect.width / s.rect.height;
                float rectRatio = r.width / r.height;
                var pivot = rectTransform.pivot;
                if (spriteRatio > rectRatio)
                {
                    float oldHeight = r.height;
                    r.height = r.width * (1f / spriteRatio);
                    r.y += (oldHeight - r.height) * pivot.y;
                }
                else
                {
                    float oldWidth = r.width;
                    r.width = r.height * spriteRatio;
                    r.x += (oldWidth - r.width) * pivot.x;
                }
            }
            return new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (activeSprite == null)
            {
                base.OnPopulateMesh(toFill);
                return;
            }
            switch (type)
            {
                case Type.Sliced:
                    if (hasBorder) GenerateSlicedSprite(toFill);
                    else GenerateSimpleSprite(toFill, m_PreserveAspect);
                    break;
                case Type.Filled:
                    GenerateFilledSprite(toFill, m_PreserveAspect);
                    break;
                default:
                    // m_UseSpriteMesh is never read here. Unity builds a simple image from the
                    // sprite's own triangles when that flag is set, and this stub always gives one
                    // quad.
                    GenerateSimpleSprite(toFill, m_PreserveAspect);
                    break;
            }
        }

        private static void AddQuad(VertexHelper vh, Vector2 posMin, Vector2 posMax, Color32 color, Vector2 uvMin, Vector2 uvMax)
        {
            int start = vh.currentVertCount;
            vh.AddVert(new Vector3(posMin.x, posMin.y, 0f), color, new Vector2(uvMin.x, uvMin.y));
            vh.AddVert(new Vector3(posMin.x, posMax.y, 0f), color, new Vector2(uvMin.x, uvMax.y));
            vh.AddVert(new Vector3(posMax.x, posMax.y, 0f), color, new Vector2(uvMax.x, uvMax.y));
            vh.AddVert(new Vector3(posMax.x, posMin.y, 0f), color, new Vector2(uvMax.x, uvMin.y));
            vh.AddTriangle(start, start + 1, start + 2);
            vh.AddTriangle(start + 2, start + 3, start);
        }

        private void GenerateSimpleSprite(VertexHelper vh, bool lPreserveAspect)
        {
            var v = GetDrawingDimensions(lPreserveAspect);
            var uv = DataUtility.GetOuterUV(activeSprite);
            vh.Clear();
            AddQuad(vh, new Vector2(v.x, v.y), new Vector2(v.z, v.w), color, new Vector2(uv.x, uv.y), new Vector2(uv.z, uv.w));
        }

        // Nine slices: corners keep the border size, edges and centre stretch.
        private void GenerateSlicedSprite(VertexHelper toFill)
        {
            var s = activeSprite;
            var outer = DataUtility.GetOuterUV(s);
            var inner = InnerUV(s);
            var b = s.border / multipliedPixelsPerUnit;
            var rect = GetPixelAdjustedRect();
            float left = b.x, bottom = b.y, right = b.z, top = b.w;

            // Borders larger than the rect shrink in proportion, as Unity does.
            if (rect.width < left + right && left + right != 0f)
            {
                float ratio = rect.width / (left + right);
                left *= ratio;
                right *= ratio;
            }
            if (rect.height < bottom + top && bottom + top != 0f)
            {
                float ratio = rect.height / (bottom + top);
                bottom *= ratio;
                top *= ratio;
            }

            var verts = new Vector2[4];
            var uvs = new Vector2[4];
            // Unity insets these outer corners by the sprite's padding divided by
            // multipliedPixelsPerUnit, and this stub uses the rect's own edges.
            verts[0] = new Vector2(rect.x, rect.y);
            verts[3] = new Vector2(rect.x + rect.width, rect.y + rect.height);
            verts[1] = new Vector2(verts[0].x + left, verts[0].y + bottom);
            verts[2] = new Vector2(verts[3].x - right, verts[3].y - top);
            uvs[0] = new Vector2(outer.x, outer.y);
            uvs[1] = new Vector2(inner.x, inner.y);
            uvs[2] = new Vector2(inner.z, inner.w);
            uvs[3] = new Vector2(outer.z, outer.w);

            toFill.Clear();
            for (int x = 0; x < 3; ++x)
            {
                int x2 = x + 1;
                for (int y = 0; y < 3; ++y)
                {
                    if (!m_FillCenter && x == 1 && y == 1) continue;
                    int y2 = y + 1;
                    AddQuad(toFill,
                        new Vector2(verts[x].x, verts[y].y), new Vector2(verts[x2].x, verts[y2].y), color,
                        new Vector2(uvs[x].x, uvs[y].y), new Vector2(uvs[x2].x, uvs[y2].y));
                }
            }
        }

        // Horizontal and vertical fills cut the quad at fillAmount from the fill origin.
        private void GenerateFilledSprite(VertexHelper toFill, bool preserveAspect)
        {
            toFill.Clear();
            if (m_FillAmount < 0.001f) return;
            var v = GetDrawingDimensions(preserveAspect);
            var uv = DataUtility.GetOuterUV(activeSprite);

            if (m_FillMethod == FillMethod.Horizontal)
            {
                float fill = (uv.z - uv.x) * m_FillAmount;
                float width = (v.z - v.x) * m_FillAmount;
                if (m_FillOrigin == 1) { v.x = v.z - width; uv.x = uv.z - fill; }
                else { v.z = v.x + width; uv.z = uv.x + fill; }
            }
            else if (m_FillMethod == FillMethod.Vertical)
            {
                float fill = (uv.w - uv.y) * m_FillAmount;
                float height = (v.w - v.y) * m_FillAmount;
                if (m_FillOrigin == 1) { v.y = v.w - height; uv.y = uv.w - fill; }
                else { v.w = v.y + height; uv.w = uv.y + fill; }
            }

            AddQuad(toFill, new Vector2(v.x, v.y), new Vector2(v.z, v.w), color, new Vector2(uv.x, uv.y), new Vector2(uv.z, uv.w));
        }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return 0f; } }

        public virtual float preferredWidth
        {
            get
            {
                var s = activeSprite;
                if (s == null) return 0f;
                if (type == Type.Sliced || type == Type.Tiled) return (s.border.x + s.border.z) / multipliedPixelsPerUnit;
                return s.rect.width / pixelsPerUnit;
            }
        }

        public virtual float flexibleWidth { get { return -1f; } }

        public virtual float minHeight { get { return 0f; } }

        public virtual float preferredHeight
        {
            get
            {
                var s = activeSprite;
                if (s == null) return 0f;
                if (type == Type.Sliced || type == Type.Tiled) return (s.border.y + s.border.w) / multipliedPixelsPerUnit;
                return s.rect.height / pixelsPerUnit;
            }
        }

        public virtual float flexibleHeight { get { return -1f; } }

        public virtual int layoutPriority { get { return 0; } }
    }
}
