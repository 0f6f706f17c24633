/*
 * Three vertex sorting orders: Normal is 0, Reverse is 1 and Depth is 2.
 */
namespace TMPro
{
    public enum VertexSortingOrder
    {
        Normal,
        Reverse,
        Depth
    }
}
