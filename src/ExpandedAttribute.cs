using UnityEngine;

/// <summary>
/// Inspector hint: show the field (a list or nested object) unfolded. expanded false leaves it
/// folded.
/// </summary>
public class ExpandedAttribute : PropertyAttribute
{
    public bool expanded;

    public ExpandedAttribute()
        : this(true)
    {
    }

    public ExpandedAttribute(bool expanded)
    {
        this.expanded = expanded;
    }
}
