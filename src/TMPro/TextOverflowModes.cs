/*
 * Six named text overflow modes, numbered 0 to 5 in declaration order.
 */
namespace TMPro
{
    public enum TextOverflowModes
    {
        Overflow,
        Ellipsis,
        Masking,
        Truncate,
        ScrollRect,
        Page
    }
}
