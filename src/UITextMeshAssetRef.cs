/*
 * Text reference whose load applies every TextStyleComponent on this object, and whose clear
 * removes the TMP font and the style component's text style.
 */
using TMPro;
using UnityEngine;

public class UITextMeshAssetRef : BaseAssetReference
{
    public override AssetType GetAssetType()
    {
        return AssetType.TextMesh;
    }

    public override void LoadObject()
    {
        foreach (var item in GetComponents<TextStyleComponent>())
        {
            item.ApplyStyle();
        }
    }

    public override void LoadObjectAsync()
    {
        // Async load runs the same synchronous style application.
        LoadObject();
    }

    public override void Clear()
    {
        var text = GetComponent<TMP_Text>();
        if (text)
            text.font = null;

        var localizeStringEvent = GetComponent<TextStyleComponent>();
        if (localizeStringEvent)
            localizeStringEvent.textStyle = null;
    }

    public override bool NeedLoad()
    {
        return true;
    }
}
