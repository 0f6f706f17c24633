/*
 * Property attribute carrying an optional GUID string, empty by default.
 */
using UnityEngine;

public class AssetBundleAttribute : PropertyAttribute
{
    public string propertyGuid;

    public AssetBundleAttribute(string propertyGuid = "")
    {
        this.propertyGuid = propertyGuid;
    }
}
