/*
 * Builds and keeps up to date the grid of selectable profile avatars. AddAvatars reads the stored
 * avatar id from the user input "aid" and shows that avatar on the profile avatar. It creates one
 * UIAvatar per configured item, or refreshes the existing one on later calls, and then marks the
 * selected avatar. OnAvatarClick does one of three things: it starts a Facebook login and waits
 * for user info before selecting, it shows a hint for a locked avatar, or it selects at once. Each
 * path that selects calls UpdateSelections, which needs the id to be a key in the dictionary.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class AvatarContainer : MonoBehaviour
{
	public int avatarId;

	[SerializeField]
	private UIAvatar _avatarTemplate;

	[SerializeField]
	private LayoutGroup _layout;

	[SerializeField]
	private UIAvatar _profileAvatar;

	private Dictionary<int, UIAvatar> _avatarDictionary = new Dictionary<int, UIAvatar>();

	private bool _fbCallBackIsSetted;

	private Action<FacebookActions.UserInfo> _fbUserInfoHandler;

	public void AddAvatars()
	{
		// When "aid" does not parse, TryParse leaves avatarId at 0, and UpdateSelections then
		// expects an item with id 0.
		int.TryParse(MonoSingleton<GameController>.Instance.GetUserInput("aid"), out this.avatarId);
		this._profileAvatar.UpdateView(MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.GetAvatarById(this.avatarId));
		for (int i = 0; i < MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.items.Count; i++)
		{
			AvatarItem avatarItem = MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.items[i];
			// The views are keyed by item id, so calling this again updates the existing views
			// instead of instantiating duplicates.
			if (!this._avatarDictionary.ContainsKey(avatarItem.id))
			{
				UIAvatar uIAvatar = UnityEngine.Object.Instantiate<UIAvatar>(this._avatarTemplate, this._layout.transform);
				// Hidden items still get a view, but it starts inactive.
				uIAvatar.gameObject.SetActive(!avatarItem.isHide);
				uIAvatar.UpdateView(avatarItem);
				this._avatarDictionary.Add(avatarItem.id, uIAvatar);
			}
			else
			{
				this._avatarDictionary[avatarItem.id].UpdateView(avatarItem);
			}
		}
		// Rebuilds the layout at once so the new children are positioned in this frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate(this._layout.transform as RectTransform);
		this.UpdateSelections(this.avatarId);
	}

	public void OnAvatarClick(UIAvatar avatar)
	{
		AvatarItem avatarById = MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.GetAvatarById(avatar.Id);
		// A Facebook avatar cannot be picked while logged out. The selection is applied only when
		// non-null user info arrives after login.
		if (avatarById.isFb && !FacebookActions.IsFacebookLoggedIn())
		{
			FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.None);
			// Only the latest such click stays subscribed; the handler removes itself when info arrives.
			if (this._fbUserInfoHandler != null)
			{
				FacebookActions.OnUserInfoReady -= this._fbUserInfoHandler;
			}
			this._fbUserInfoHandler = new Action<FacebookActions.UserInfo>(delegate(FacebookActions.UserInfo x)
			{
				FacebookActions.OnUserInfoReady -= this._fbUserInfoHandler;
				this._fbUserInfoHandler = null;
				if (x != null)
				{
					avatar.UpdateView(avatarById);
					this._profileAvatar.UpdateView(avatarById);
					this.avatarId = avatar.Id;
					this.UpdateSelections(avatar.Id);
				}
			});
			FacebookActions.OnUserInfoReady += this._fbUserInfoHandler;
			return;
		}
		// IsAvailable re-evaluates the item's conditions. A locked avatar shows its localized hint
		// for 2 seconds and leaves the selection unchanged.
		if (!avatarById.IsAvailable())
		{
			UIHintPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
			window.OpenPopup(delegate(PopupCallbackParameters popupParams)
			{
			}, Language.Get(avatarById.key, "Common"), 2f);
			return;
		}
		// Reuses the sprite already shown on the clicked view instead of loading it again.
		this._profileAvatar.image.overrideSprite = avatar.image.overrideSprite;
		this.avatarId = avatar.Id;
		this.UpdateSelections(avatar.Id);
	}

	private void OnDestroy()
	{
		// Unsubscribes from the static event so it no longer calls into this destroyed component.
		if (this._fbUserInfoHandler != null)
		{
			FacebookActions.OnUserInfoReady -= this._fbUserInfoHandler;
			this._fbUserInfoHandler = null;
		}
	}

	public void UpdateSelections(int id)
	{
		// Turns off every marker and then turns on only the one for id.
		foreach (UIAvatar current in this._avatarDictionary.Values)
		{
			current.avatarSelection.SetActive(false);
		}
		this._avatarDictionary[id].avatarSelection.SetActive(true);
	}
}
