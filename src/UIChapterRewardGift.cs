/*
 * A chapter reward gift view that loads its chapter sprite from an asset bundle, using bundleName
 * and fullPath. The sprite is loaded on first access of ChapterImage and cached, and Origin passes
 * straight through to the base.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UIChapterRewardGift : UIBaseGift
{
    [Space]
    public string bundleName;
    public string fullPath;

    private Sprite chapterImage;

    public override Gifts.GiftNode Origin
    {
        get
        {
            return base.Origin;
        }
        set
        {
            base.Origin = value;
        }
    }

    public Sprite ChapterImage
    {
        get
        {
            // Loaded only while no sprite is cached, so later reads return the same Sprite.
            if (!chapterImage) {
                chapterImage = AssetBundlesLoader.Instance.GetBundleAsset<Sprite>(bundleName, fullPath, true);
            }    
            return chapterImage;
        }
    }
}
