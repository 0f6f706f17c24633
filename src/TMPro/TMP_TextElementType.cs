/*
 * Distinguishes text elements that are characters from those that are sprites.
 */
namespace TMPro
{
    public enum TMP_TextElementType
    {
        Character,
        Sprite
    }
}
