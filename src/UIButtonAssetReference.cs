/*
 * Fills a Button's highlighted, pressed and disabled sprites from three bundle sprites; Clear
 * empties them by resetting the sprite state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonAssetReference : BaseAssetReference
{
    public AssetBundleSprite highLightedAsset = new AssetBundleSprite();
    public AssetBundleSprite pressedAsset = new AssetBundleSprite();
    public AssetBundleSprite disabledAsset = new AssetBundleSprite();

    public override AssetType GetAssetType()
    {
        return AssetType.Button;
    }

    public override void LoadObject()
    {
        var image = GetComponent<Button>();
        if (image == null)
        {
            Debug.LogError("button component is null");
            return;
        }

        // SpriteState is a struct, so it is copied, edited and assigned back; any sprite that
        // comes back null leaves the current one in place.
        var spState = image.spriteState;
        var highSprite = highLightedAsset.GetSource();
        if (highSprite != null)
        {
            spState.highlightedSprite = highSprite;
        }

        var pressedSprite = pressedAsset.GetSource();
        if (pressedSprite != null)
        {
            spState.pressedSprite = pressedSprite;
        }

        var disabledSprite = disabledAsset.GetSource();
        if (disabledSprite != null)
        {
            spState.disabledSprite = disabledSprite;
        }

        image.spriteState = spState;
    }

    public override void LoadObjectAsync()
    {
        // Only the pressed sprite is awaited; the callback then loads all three synchronously.
        pressedAsset.GetSourceAsync(OnLoadObject);
    }

    void OnLoadObject(Sprite pressedSprite)
    {
        LoadObject();
    }

    public override void Clear()
    {
        var image = GetComponent<Button>();
        if (image)
        {
            // A new SpriteState empties all three transition sprites at once.
            image.spriteState = new SpriteState();
        }
    }

    public override bool NeedLoad()
    {
        return true;
    }
}
