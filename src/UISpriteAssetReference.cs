/*
 * Puts a bundle sprite on a UI Image, logging an error and leaving the image unchanged when the
 * component or the sprite is missing; Clear returns the sprite to the asset.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UISpriteAssetReference : BaseAssetReference
{
    public AssetBundleSprite asset = new AssetBundleSprite();
    Image m_Image;
    public Image Image
    {
        get
        {
            // Caches the Image lazily; Unity's overloaded null check also fetches it again after
            // the cached component is destroyed.
            if (m_Image == null)
            {
                m_Image = GetComponent<Image>();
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
        var image = GetComponent<Image>();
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
        // The callback ignores its argument and reruns LoadObject, so loading goes through
        // GetSource again.
        asset.GetSourceAsync(OnLoadObject);
    }
    void OnLoadObject(Sprite sprite)
    {
        LoadObject();
    }
    public override void Clear()
    {
        var image = GetComponent<Image>();
        // The sprite is handed back with AddSource before the image is emptied.
        if (image != null && image.sprite)
        {
            asset.AddSource(image.sprite);
            image.sprite = null;
        }
    }

    public override AssetType GetAssetType()
    {
        return AssetType.Sprite;
    }
}
