// Stand-in for Unity's UnityEngine.SpriteRenderer: holds the sprite, tint colour and flips; draws nothing.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
}
