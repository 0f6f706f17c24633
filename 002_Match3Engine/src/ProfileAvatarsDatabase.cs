using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Scriptable Objects/ProfileAvatarsDatabase")]
public class ProfileAvatarsDatabase : ScriptableObject
{
	[Expanded]
	public List<AvatarItem> items;

	protected CoroutineQueue requestsQueue;

	private MonoBehaviour coroutineRunner;

	private CoroutineQueue fbAvatarsQueue;

	private Dictionary<string, Sprite> _fbAvatars = new Dictionary<string, Sprite>();

	[SerializeField]
	private uint fbAvatarsQueueActiveSize = 7u;

	private struct AvatarRequest
	{
		private Image avatar;

		public AvatarRequest(Image avatar)
		{
			this.avatar = avatar;
		}

		public void SetAvatar(Sprite sprite)
		{
			this.avatar.overrideSprite = sprite;
		}
	}

	/// <summary>
	/// Unknown ids or items without an image fall back to the first item; an empty list throws.
	/// </summary>
	public AvatarItem GetAvatarById(int id)
	{
		AvatarItem avatarItem = this.items.Find((AvatarItem x) => x.id == id);
		if (avatarItem != null && avatarItem.imageLink != null)
		{
			return avatarItem;
		}
		return this.items[0];
	}

	public Sprite GetImageById(int id)
	{
		return this.GetAvatarById(id).imageLink.GetSource();
	}

	/// <summary>
	/// The default image is set first, then for id -1 with a Facebook id it is replaced by the
	/// cached or downloaded picture.
	/// </summary>
	public void UpdateAvatar(int aid, string fbid, ref Image avatar)
	{
		if (avatar == null)
		{
			return;
		}
		avatar.overrideSprite = this.GetImageById(aid);
		if (aid == -1 && !string.IsNullOrEmpty(fbid))
		{
			Sprite overrideSprite;
			if (FacebookAvatars.Avatars.TryGetValue(fbid, out overrideSprite) && overrideSprite != null)
			{
				avatar.overrideSprite = overrideSprite;
			}
			else
			{
				// The download callback writes straight into the given Image when it completes.
				this.AddRequest(FacebookActions.GetAvatarRoutine(fbid, 128, 128, new Action<Sprite>(new ProfileAvatarsDatabase.AvatarRequest(avatar).SetAvatar)));
			}
		}
	}

	/// <summary>
	/// Downloads run through a queue capped at fbAvatarsQueueActiveSize concurrent coroutines,
	/// created lazily on the first request.
	/// </summary>
	public void AddRequest(System.Collections.IEnumerator request)
	{
		if (this.coroutineRunner == null)
		{
			if (MonoSingleton<InvokeHelper>.HasInstance)
			{
				this.coroutineRunner = MonoSingleton<InvokeHelper>.Instance;
				this.requestsQueue = new CoroutineQueue(this.fbAvatarsQueueActiveSize, new Func<System.Collections.IEnumerator, Coroutine>(this.coroutineRunner.StartCoroutine));
			}
			else
			{
				// Without an InvokeHelper the request is dropped.
				UnityEngine.Debug.LogError("GameController has no Instance");
				return;
			}
		}
		this.requestsQueue.Run(request);
	}
}
