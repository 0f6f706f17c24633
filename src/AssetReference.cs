/*
 * Declares a property attribute carrying an optional type and warning flag, and a ScriptableObject
 * that holds one object reference.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class AssetReferenceAttribute : PropertyAttribute
{
    public Type type;
    public bool m_warning;
    public AssetReferenceAttribute() { }
    public AssetReferenceAttribute(Type type)
    {
        this.type = type;
    }
}

public class AssetReferenceSO : ScriptableObject
{
    public Object asset;
}
