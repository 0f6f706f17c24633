/*
 * Avatar catalog asset. It maps ids to avatar items and sprites and fills an Image with either a
 * built-in avatar or a Facebook profile picture. UpdateAvatar sets the built-in sprite at once.
 * For aid -1 with a Facebook id, it uses a cached sprite or queues a download through a coroutine
 * queue hosted on InvokeHelper. pendingAvatarRequests remembers the latest request id for each
 * Image, so a late download cannot overwrite a newer image.
 */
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

	/// <summary>
	/// Holds the latest request id for each Image. An entry is removed when its request completes
	/// or when the Image is updated again.
	/// </summary>
	private Dictionary<Image, int> pendingAvatarRequests = new Dictionary<Image, int>();

	private int lastAvatarRequestId;

	[SerializeField]
	private uint fbAvatarsQueueActiveSize = 7u;

	private struct AvatarRequest
	{
		private Image avatar;

		private ProfileAvatarsDatabase owner;

		private int requestId;

		public AvatarRequest(Image avatar, ProfileAvatarsDatabase owner, int requestId)
		{
			this.avatar = avatar;
			this.owner = owner;
			this.requestId = requestId;
		}

		/// <summary>
		/// Applies the sprite only if this request is still the latest one for its Image. For
		/// example, if requests 3 and 4 target the same Image and 3 finishes first, the map holds
		/// 4, so request 3 does nothing.
		/// </summary>
		public void SetAvatar(Sprite sprite)
		{
			int currentId;
			if (!this.owner.pendingAvatarRequests.TryGetValue(this.avatar, out currentId) || currentId != this.requestId)
			{
				return;
			}
			this.owner.pendingAvatarRequests.Remove(this.avatar);
			// A failed download (no sprite) leaves the default image in place.
			if (this.avatar == null || sprite == null)
			{
				return;
			}
			this.avatar.overrideSprite = sprite;
		}
	}

	public AvatarItem GetAvatarById(int id)
	{
		// Unknown ids and items without an image link fall back to the first item, so the list
		// must not be empty.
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

	public void UpdateAvatar(int aid, string fbid, ref Image avatar)
	{
		if (avatar == null)
		{
			return;
		}
		// This sprite is also the placeholder for Facebook avatars: id -1 is not found, so it
		// resolves to the first item's sprite.
		avatar.overrideSprite = this.GetImageById(aid);
		// Dropping the pending entry makes any download still running for this Image ignore its
		// result.
		this.pendingAvatarRequests.Remove(avatar);
		if (aid == -1 && !string.IsNullOrEmpty(fbid))
		{
			Sprite overrideSprite;
			if (FacebookAvatars.Avatars.TryGetValue(fbid, out overrideSprite) && overrideSprite != null)
			{
				avatar.overrideSprite = overrideSprite;
			}
			else
			{
				// The download callback writes into the given Image when it completes, unless the Image was destroyed or updated since.
				this.lastAvatarRequestId++;
				this.pendingAvatarRequests[avatar] = this.lastAvatarRequestId;
				// Requests a 128 by 128 picture, and the callback is bound to this request's id.
				this.AddRequest(FacebookActions.GetAvatarRoutine(fbid, 128, 128, new Action<Sprite>(new ProfileAvatarsDatabase.AvatarRequest(avatar, this, this.lastAvatarRequestId).SetAvatar)));
			}
		}
	}

	public void AddRequest(System.Collections.IEnumerator request)
	{
		// The queue is created on the first request and hosted on InvokeHelper, because this asset
		// cannot run coroutines itself. Without an InvokeHelper, the request is dropped and an
		// error is logged.
		if (this.coroutineRunner == null)
		{
			if (MonoSingleton<InvokeHelper>.HasInstance)
			{
				this.coroutineRunner = MonoSingleton<InvokeHelper>.Instance;
				this.requestsQueue = new CoroutineQueue(this.fbAvatarsQueueActiveSize, new Func<System.Collections.IEnumerator, Coroutine>(this.coroutineRunner.StartCoroutine));
			}
			else
			{
				UnityEngine.Debug.LogError("GameController has no Instance");
				return;
			}
		}
		this.requestsQueue.Run(request);
	}
}
