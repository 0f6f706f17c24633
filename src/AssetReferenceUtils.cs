/*
 * Walks a GameObject's hierarchy, inactive children included: it first loads every asset reference
 * whose NeedLoad is true, then calls ApplyStyle on every TextStyleComponent.
 */
using UnityEngine;

public static class AssetReferenceUtils
{
    public static void LoadAssets(GameObject go)
    {
        var assets = go.GetComponentsInChildren<BaseAssetReference>(true);
        foreach (var asset in assets)
        {
            if(asset.NeedLoad())
                asset.LoadObject();
        }

        var assetsStyle = go.GetComponentsInChildren<TextStyleComponent>(true);
        foreach (var itemStyle in assetsStyle)
        {
            itemStyle.ApplyStyle();
        }
    }
}
