/*
 * Four texture mapping options, numbered 0 to 3 in declaration order.
 */
namespace TMPro
{
    public enum TextureMappingOptions
    {
        Character,
        Line,
        Paragraph,
        MatchAspect
    }
}
