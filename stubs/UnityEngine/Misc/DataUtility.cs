// Stand-in for Unity's UnityEngine.Sprites.DataUtility: a sprite's texture coordinates worked out from its rect.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        // The sprite's rect in its texture as (xMin, yMin, xMax, yMax) in 0..1; the full square without a texture.
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            if (sprite == null) return Vector4.zero;
            var t = sprite.texture;
            if (t == null || t.width <= 0 || t.height <= 0) return new Vector4(0f, 0f, 1f, 1f);
            var r = sprite.rect;
            return new Vector4(r.xMin / t.width, r.yMin / t.height, r.xMax / t.width, r.yMax / t.height);
        }
    }
}
