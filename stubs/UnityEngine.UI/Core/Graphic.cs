// Stand-in for Unity's UnityEngine.UI.Graphic: colour, material, raycast target and the mesh a UI element builds in
// OnPopulateMesh (then changed by its IMeshModifier components). Dirty graphics are rebuilt when the canvases update;
// the vertices are kept, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        protected static Material s_DefaultUI = null;
        protected static Texture2D s_WhiteTexture = null;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default"));
                return s_DefaultUI;
            }
        }

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        [System.NonSerialized] private RectTransform m_RectTransform;
        [System.NonSerialized] private bool m_VertsDirty;
        [System.NonSerialized] private bool m_MaterialDirty;
        [System.NonSerialized] private Color m_CrossFadeColor = Color.white;
        [System.NonSerialized] protected UnityAction m_OnDirtyLayoutCallback;
        [System.NonSerialized] protected UnityAction m_OnDirtyVertsCallback;
        [System.NonSerialized] protected UnityAction m_OnDirtyMaterialCallback;
        [System.NonSerialized] private readonly List<UIVertex> m_LastMesh = new List<UIVertex>();

        protected Graphic() { }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color.Equals(value)) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (ReferenceEquals(m_RectTransform, null)) m_RectTransform = transform as RectTransform;
                return m_RectTransform;
            }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        // The order this graphic is drawn in among the graphics of its canvas (-1 when not under a canvas).
        public int depth
        {
            // Unity reads the depth the canvas renderer got when the canvas was batched. Here it
            // is the graphic's index in GetComponentsInChildren order under the canvas, which also
            // counts graphics of nested canvases.
            get
            {
                var c = canvas;
                if (c == null) return -1;
                int index = 0;
                foreach (var g in c.GetComponentsInChildren<Graphic>())
                {
                    if (g == this) return index;
                    index++;
                }
                return -1;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Material materialForRendering
        {
            get
            {
                var current = material;
                foreach (var c in GetComponents<Component>())
                {
                    var modifier = c as IMaterialModifier;
                    var b = c as Behaviour;
                    // Unity calls every IMaterialModifier on the object whether it is enabled or
                    // not, and this stub skips disabled behaviours.
                    if (modifier != null && (b == null || b.isActiveAndEnabled))
                        current = modifier.GetModifiedMaterial(current);
                }
                return current;
            }
        }

        public virtual Texture mainTexture
        {
            get
            {
                // Unity returns Texture2D.whiteTexture. Here a new 4x4 texture is made, and this
                // code never sets its pixels.
                if (s_WhiteTexture == null) s_WhiteTexture = new Texture2D(4, 4);
                return s_WhiteTexture;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            if (m_OnDirtyLayoutCallback != null) m_OnDirtyLayoutCallback();
        }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            m_VertsDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            if (m_OnDirtyVertsCallback != null) m_OnDirtyVertsCallback();
        }

        public virtual void SetMaterialDirty()
        {
            if (!IsActive()) return;
            m_MaterialDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            if (m_OnDirtyMaterialCallback != null) m_OnDirtyMaterialCallback();
        }

        public void RegisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback += action; }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback -= action; }
        public void RegisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback -= action; }
        public void RegisterDirtyMaterialCallback(UnityAction action) { m_OnDirtyMaterialCallback += action; }
        public void UnregisterDirtyMaterialCallback(UnityAction action) { m_OnDirtyMaterialCallback -= action; }

        protected override void OnRectTransformDimensionsChange()
        {
            // Unity also marks the layout dirty here unless a layout rebuild is running. This stub
            // only dirties the vertices.
            if (gameObject.activeInHierarchy) SetVerticesDirty();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            SetAllDirty();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty)
            {
                UpdateGeometry();
                m_VertsDirty = false;
            }
            if (m_MaterialDirty)
            {
                UpdateMaterial();
                m_MaterialDirty = false;
            }
        }

        public virtual void LayoutComplete() { }

        public virtual void GraphicUpdateComplete() { }

        protected virtual void UpdateMaterial() { }

        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            PopulateMeshStandIn(vh);
            vh.GetUIVertexStream(m_LastMesh);
        }

        // Stand-in only: runs OnPopulateMesh and the enabled mesh modifiers into vh, as a rebuild does.
        public void PopulateMeshStandIn(VertexHelper vh)
        {
            var r = rectTransform;
            if (r != null && r.rect.width >= 0f && r.rect.height >= 0f)
                OnPopulateMesh(vh);
            else
                vh.Clear();
            foreach (var c in GetComponents<Component>())
            {
                var modifier = c as IMeshModifier;
                var b = c as Behaviour;
                // Unity calls every IMeshModifier on the object, enabled or not, and leaves each
                // one to check itself. This stub skips disabled behaviours.
                if (modifier != null && (b == null || b.isActiveAndEnabled))
                    modifier.ModifyMesh(vh);
            }
        }

        // Stand-in only: the triangle stream of the last rebuild.
        public List<UIVertex> LastMeshStandIn { get { return m_LastMesh; } }

        // The rect as a quad in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public Rect GetPixelAdjustedRect()
        {
            // Unity snaps the rect to pixels when the canvas is pixel perfect in a screen-space
            // mode. This stub always returns the raw rect, and PixelAdjustPoint likewise returns
            // its input unchanged.
            return rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
        }

        public Vector2 PixelAdjustPoint(Vector2 point)
        {
            return point;
        }

        public virtual void SetNativeSize() { }

        // Whether a raycast at sp may hit this graphic: every ICanvasRaycastFilter up to the canvas (and CanvasGroups up
        // to one that ignores its parents) must let it through.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            var t = transform;
            bool ignoreParentGroups = false;
            bool continueTraversal = true;
            while (t != null)
            {
                foreach (var c in t.GetComponents<Component>())
                {
                    var cv = c as Canvas;
                    if (cv != null && cv.overrideSorting) continueTraversal = false;

                    var filter = c as ICanvasRaycastFilter;
                    if (filter == null) continue;
                    var b = c as Behaviour;
                    if (b != null && !b.isActiveAndEnabled) continue;

                    var group = c as CanvasGroup;
                    if (group != null)
                    {
                        if (!ignoreParentGroups && !filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                        if (group.ignoreParentGroups) ignoreParentGroups = true;
                    }
                    else if (!filter.IsRaycastLocationValid(sp, eventCamera))
                    {
                        return false;
                    }
                }
                t = continueTraversal ? t.parent : null;
            }
            return true;
        }

        // No fading is drawn; the target colour or alpha is kept at once.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var c = m_CrossFadeColor;
            if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
            if (useAlpha) c.a = targetColor.a;
            m_CrossFadeColor = c;
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var c = m_CrossFadeColor;
            c.a = alpha;
            m_CrossFadeColor = c;
        }

        // Stand-in only: the tint CrossFadeColor/CrossFadeAlpha left (Unity keeps it on the CanvasRenderer).
        public Color CrossFadeColorStandIn { get { return m_CrossFadeColor; } }

        protected override void OnDidApplyAnimationProperties()
        {
            SetAllDirty();
        }
    }

    public interface IMaterialModifier
    {
        Material GetModifiedMaterial(Material baseMaterial);
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public interface IMaskable
    {
        void RecalculateMasking();
    }

    public interface IClippable
    {
        GameObject gameObject { get; }

        void RecalculateClipping();

        RectTransform rectTransform { get; }
    }

    // Stand-in for Unity's UnityEngine.UI.MaskableGraphic: a graphic that masks can clip; the settings are kept.
    public abstract class MaskableGraphic : Graphic, IMaskable, IClippable, IMaterialModifier
    {
        [SerializeField] private bool m_Maskable = true;

        [System.Serializable]
        public class CullStateChangedEvent : UnityEvent<bool> { }

        [SerializeField] private CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();

        public CullStateChangedEvent onCullStateChanged
        {
            get { return m_OnCullStateChanged; }
            set { m_OnCullStateChanged = value; }
        }

        public bool maskable
        {
            get { return m_Maskable; }
            set
            {
                if (value == m_Maskable) return;
                m_Maskable = value;
                SetMaterialDirty();
            }
        }

        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            // Unity swaps in a stencil material when the graphic is maskable and sits under a
            // Mask. This stub always returns the material it is given.
            return baseMaterial;
        }

        public virtual void RecalculateClipping() { }

        public virtual void RecalculateMasking() { SetMaterialDirty(); }

        public virtual void SetClipRect(Rect clipRect, bool validRect) { }

        /// <summary>
        /// Unity culls the graphic when it lies outside a valid clip rect and raises
        /// onCullStateChanged when that state changes. This empty body does neither, so the event
        /// never fires here.
        /// </summary>
        public virtual void Cull(Rect clipRect, bool validRect) { }
    }
}
