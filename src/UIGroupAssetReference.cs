/*
 * Forwards load, async load and clear to a list of child references in list order, so one
 * component can stand for many.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIGroupAssetReference : BaseAssetReference
{
    public List<BaseAssetReference> references = new List<BaseAssetReference>();
    public override void Clear()
    {
        for (int index = 0; index < references.Count; index++)
        {
            references[index].Clear();
        }
    }

    public override AssetType GetAssetType()
    {
        return AssetType.Group;
    }

    public override void LoadObject()
    {
        for (int index = 0; index < references.Count; index++)
        {
            references[index].LoadObject();
        }
    }

    public override void LoadObjectAsync()
    {
        for (int index = 0; index < references.Count; index++)
        {
            references[index].LoadObjectAsync();
        }
    }

    public override bool NeedLoad()
    {
        // Always reports that it needs loading, even when the list is empty and loading does
        // nothing.
        return true;
    }
}
