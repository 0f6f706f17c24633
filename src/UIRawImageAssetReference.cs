/*
 * Puts a bundle texture on a RawImage, and on Clear passes the displayed texture back to the asset
 * through AddSource before emptying the image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class UIRawImageAssetReference : BaseAssetReference
{
    public AssetBundleTexture asset = new AssetBundleTexture();
    RawImage m_Image;
    public RawImage Image
    {
        get
        {
            // Lazily cached lookup; the load and clear methods call GetComponent directly instead.
            if (m_Image == null)
            {
                m_Image = GetComponent<RawImage>();
            }
            return m_Image;
        }
    }

    public override bool NeedLoad()
    {
        return true;
    }
    public override void LoadObject()
    {
        var image = GetComponent<RawImage>();
        if (image == null)
        {
            Debug.LogError("image component is null");
            return;
        }

        var sp = asset.GetSource();
        if (sp == null)
        {
            Debug.LogError("texture is null", gameObject);
            return;
        }

        image.texture = sp;
    }

    public override void LoadObjectAsync()
    {
        asset.GetSourceAsync(OnLoadObject);
    }
    void OnLoadObject(Texture texture)
    {
        LoadObject();
    }
    public override void Clear()
    {
        var image = GetComponent<RawImage>();
        // Only a non-empty image is handed back, so clearing twice adds the texture once.
        if (image != null && image.texture)
        {
            asset.AddSource(image.texture);
            image.texture = null;
        }
    }

    public override AssetType GetAssetType()
    {
        // Reports the Sprite type, the same type the Image reference reports.
        return AssetType.Sprite;
    }
}
