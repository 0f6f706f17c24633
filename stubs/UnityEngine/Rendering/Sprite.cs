// Stand-in for Unity's UnityEngine.Sprite: a rectangle of a texture with a pivot and a pixels-per-unit scale.
// Its bounds and vertices (a full-rect quad) are worked out from these, in local units.
// A blank placeholder sprite (no data) is a blank 100 x 100 texture at 100 pixels per unit, pivot at its centre.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;        // in pixels, from the rect's bottom-left corner
        float m_PixelsPerUnit;
        [SerializeField] Vector4 m_Border;  // in pixels (left, bottom, right, top); a sprite's data file may give it

        internal Sprite() : this(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f, Vector4.zero) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, Vector4 border)
        {
            m_Texture = texture;
            m_Rect = rect;
            m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            m_PixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
            m_Border = border;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
            => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
            => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);

        // Normalized pivot (0..1 across the rect). Null texture or a rect outside it gives null, as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (ReferenceEquals(texture, null) || !texture) return null;
            if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height) return null;
            return new Sprite(texture, rect, pivot, pixelsPerUnit, border) { name = texture.name };
        }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;
        public Vector4 border => m_Border;

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                var center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public Vector2[] vertices
        {
            get
            {
                var b = bounds;
                Vector3 lo = b.min, hi = b.max;
                return new[] { new Vector2(lo.x, lo.y), new Vector2(lo.x, hi.y), new Vector2(hi.x, hi.y), new Vector2(hi.x, lo.y) };
            }
        }
    }
}
