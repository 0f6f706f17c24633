/*
 * Unity PropertyAttribute that holds settings for an asset-path field: an optional expected Type,
 * the names of related properties for path, bundle name and asset name, and a fullPath flag. It
 * also has public asset fields that start empty or null. The constructors only copy their
 * arguments.
 */
using System;
using UnityEngine;

public class AssetPathAttribute : PropertyAttribute
{
    public Type type = null;
    public string propertyPath = string.Empty;
    public string propertyBundleName = string.Empty;
    public string propertyAssetName = string.Empty;
    public bool fullPath = true;

    private const string STRING_EMPTY = "";

    public string assetPath = STRING_EMPTY;
    public string assetBundleName = STRING_EMPTY;
    public string assetName = STRING_EMPTY;
    public UnityEngine.Object assetObject = null;

    public AssetPathAttribute(Type type, string propertyPath = "", string propertyBundleName = "", string propertyAssetName = "", bool fullPath = true)
    {
        this.type = type;
        this.propertyPath = propertyPath;
        this.propertyBundleName = propertyBundleName;
        this.propertyAssetName = propertyAssetName;
        this.fullPath = fullPath;
    }

    /// <summary>
    /// Leaves type null; otherwise it sets the same fields as the first constructor.
    /// </summary>
    public AssetPathAttribute(string propertyPath = "", string propertyBundleName = "", string propertyAssetName = "", bool fullPath = true)
    {
        this.propertyPath = propertyPath;
        this.propertyBundleName = propertyBundleName;
        this.propertyAssetName = propertyAssetName;
        this.fullPath = fullPath;
    }
}
