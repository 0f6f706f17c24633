/*
 * Team types with explicit values: Opened is 0 and Closed is 1.
 */
namespace Teams
{
    public enum TeamType
    {
        Opened = 0,
        Closed = 1
    }
}
