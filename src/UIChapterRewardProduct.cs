/*
 * Chapter reward view with a chapter sprite taken from an asset bundle.
 */
using UnityEngine;

public class UIChapterRewardProduct : UIBaseProduct
{
	[Space]
	[AssetBundle("m_sprite")]
	public string bundleName;

	public string fullPath;

	private Sprite chapterImage;

	public override Products.BaseProduct Origin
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
			// Loads the sprite from bundleName and fullPath on first access and caches it. A
			// failed load leaves it null, so the next access tries again.
			if (!this.chapterImage)
			{
				this.chapterImage = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>(this.bundleName, this.fullPath, true);
			}
			return this.chapterImage;
		}
	}
}
