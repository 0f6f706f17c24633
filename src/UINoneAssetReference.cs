/*
 * Placeholder reference that never needs loading and whose load and clear do nothing, so
 * collectors that filter on NeedLoad skip it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINoneAssetReference : BaseAssetReference
{
    public override bool NeedLoad()
    {
        return false;
    }

    public override void LoadObject()
    {
    }

    public override void Clear()
    {
    }

    public override AssetType GetAssetType()
    {
        return AssetType.None;
    }

    public override void LoadObjectAsync()
    {
    }
}
