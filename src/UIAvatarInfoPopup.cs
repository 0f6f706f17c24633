/*
 * A popup that opens through the base window and shows the avatar's description, looked up by its
 * key in the "Common" localization table.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAvatarInfoPopup : UIPopupWindow
{
	[SerializeField]
	private TMP_Text _description;

	public void OpenPopup(AvatarItem avatar)
	{
		base.OpenPopup();

		_description.text = Language.Get(avatar.key, "Common");
	}
}
