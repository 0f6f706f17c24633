/*
 * Tag data: an attribute's start index, length and hash code, plus value-type and unit enums.
 */
namespace TMPro
{
    public struct TagAttribute
    {
        public int startIndex;
        public int length;
        public int hashCode;
    }


    /// <summary>
    /// The values 1, 2 and 4 are distinct bits, and None is zero.
    /// </summary>
    public enum TagType
    {
        None = 0,
        NumericalValue = 1,
        StringValue = 2,
        ColorValue = 4
    }


    public enum TagUnits
    {
        Pixels,
        FontUnits,
        Percentage
    }
}
