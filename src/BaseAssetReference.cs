/*
 * Abstract base for components that fill an element from a bundle asset; subclasses report their
 * type and whether they need loading, and implement sync load, async load and clear.
 */
using UnityEngine;
public abstract class BaseAssetReference : MonoBehaviour
{
    public enum AssetType
    {
        None = -1,
        Sprite,
        TextMesh,
        Button,
        Primitive,
        Group,
        Material
    }

    public abstract bool NeedLoad();

    public abstract void LoadObject();

    public abstract void LoadObjectAsync();

    public abstract void Clear();

    [ContextMenu("LoadObject")
    ]
    public void LoadObjectContextMenu()
    {
        LoadObject();
    }

    [ContextMenu("Clear")
    ]
    public void ClearContextMenu()
    {
        Clear();
    }

    /// <summary>
    /// Clears before loading, so the load starts from an empty element.
    /// </summary>
    public void Reset()
    {
        Clear();
        LoadObject();
    }

    public abstract AssetType GetAssetType();
}
