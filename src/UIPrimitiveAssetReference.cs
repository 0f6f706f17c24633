/*
 * Puts a bundle sprite onto a UI primitive component, logging an error and leaving it unchanged
 * when the component or the sprite is missing.
 */
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(UIPrimitiveBase))]
public class UIPrimitiveAssetReference : BaseAssetReference
{
    
    public AssetBundleSprite asset = new AssetBundleSprite();


    public override void Clear()
    {
        // Clear only drops the sprite and does not hand it back to the asset the way the image
        // references do.
        var text = GetComponent<UIPrimitiveBase>();
        if (text != null)
            text.sprite = null;
    }

    public override AssetType GetAssetType()
    {
        return AssetType.Primitive;
    }

    public override void LoadObject()
    {
       var image = GetComponent<UIPrimitiveBase>();
        if (image == null)
        {
            Debug.LogError("image component is null");
            return;
        }

        var sp = asset.GetSource();
        if (sp == null)
        {
            Debug.LogError("sprite is null", gameObject);
            return;
        }

        image.sprite = sp;
    }

    public override void LoadObjectAsync()
    {
        // The loaded sprite is ignored; the callback reruns LoadObject, which fetches it again
        // from the asset.
        asset.GetSourceAsync(OnLoadSprite);
    }
    void OnLoadSprite(Sprite sprite)
    {
        LoadObject();
    }
    public override bool NeedLoad()
    {
        return true;
    }
}
