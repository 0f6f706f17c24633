/*
 * Marks a field with a path string, which the constructor stores unchanged in the public path
 * field.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class ConstantsAttribute : PropertyAttribute
{
    public string path;

    public ConstantsAttribute(string path)
    {
        this.path = path;
    }
}
