/*
 * Facebook sharing window for a match-3 level. SetLevelInfo stores the level's key, type and ID
 * and loads a matching icon. The share button override then builds a "Match3" custom link from
 * those stored values.
 */
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3FBSharingWindow : UIFBSharingWindow
{
	[Header("UIMatch3FBSharingWindow")]
	public TMP_Text title;

	public Image match3Image;

	private Match3Type levelType;

	private string levelID = string.Empty;

	private string levelKey = string.Empty;

	[ContextMenu("OpenWindow")]
	public override void OpenWindow()
	{
		base.OpenWindow();
		title.text = Language.Get(m_ShareItem.ogTitle, "Facebook");
	}

	/// <summary>
	/// Call this before the share button is set up, because SetShareButton reads these fields. The
	/// icon sprite changes only when a match-3 icon is found for the type and key.
	/// </summary>
	public void SetLevelInfo(string levelKey, Match3Type levelType, string levelID)
	{
		this.levelKey = levelKey;
		this.levelType = levelType;
		this.levelID = levelID;
		OpenGraphMatch3SharingIconItem match3Icon = MonoSingleton<SharingManager>.Instance.ogSettings.GetMatch3Icon(levelType, levelKey);
		if (match3Icon != null)
		{
			match3Image.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>("commonresources", match3Icon.match3IconPath);
		}
	}

	protected override void SetShareItem()
	{
		m_ShareItemId = "Match3";
		base.SetShareItem();
	}

	protected override void SetShareButton()
	{
		m_ShareButton.SetCustomLink("Match3", levelKey, levelType, levelID);
		base.SetShareButton();
	}
}
