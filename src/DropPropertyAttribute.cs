using UnityEngine;

/// <summary>
/// Inspector hint: the field takes the position, local position or rotation of an object dropped
/// onto it in the editor.
/// </summary>
public class DropPropertyAttribute : PropertyAttribute
{
    public enum Type
    {
        Position,
        LocalPosition,
        Rotation,
    }

    public Type type;

    public DropPropertyAttribute(Type type)
    {
        this.type = type;
    }
}
