/// <summary>
/// Holds a group index plus category and mask bit fields, which default to 1 and to the low 16 bits
/// set (65535); Clone copies all three into a new instance, and Assign copies them in from another.
/// </summary>
public class Filter
{
    public int GroupIndex;
    public int CategoryBits = 1;
    public int MaskBits = 65535;

    public Filter()
    {
    }

    public Filter Clone()
    {
        Filter filter = new Filter();
        filter.CategoryBits = CategoryBits;
        filter.MaskBits = MaskBits;
        filter.GroupIndex = GroupIndex;
        return filter;
    }

    public void Assign(Filter filter)
    {
        CategoryBits = filter.CategoryBits;
        MaskBits = filter.MaskBits;
        GroupIndex = filter.GroupIndex;
    }
}
