/*
 * Loads team member avatars lazily as the scroll moves. Each row registers itself as an
 * IUIFBHandler. On every scroll change, the handlers in a window around the estimated centre row
 * get their avatar updated and are then removed from the list, so each avatar is requested only
 * once. Init must run before scrolling so the listener is attached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
	public class UITeamMembersScroll : MonoBehaviour
	{
		[SerializeField]
		private ScrollRect scroll;

		[SerializeField]
		private int objectsPerScreen = 7;

		[SerializeField]
		private uint fbAvatarsQueueActiveSize = 7u;

		private List<IUIFBHandler> fbHandlers = new List<IUIFBHandler>();

		private CoroutineQueue fbAvatarsQueue;

		private bool isInit;

		public virtual void Init()
		{
			// Guarded so that repeated Init calls from the popup do not add duplicate listeners.
			if (!isInit)
			{
				scroll.onValueChanged.AddListener(OnScrollValueChanged);
				fbAvatarsQueue = new CoroutineQueue(fbAvatarsQueueActiveSize, MonoSingleton<InvokeHelper>.Instance.StartCoroutine);
				isInit = true;
			}
		}

		public virtual void AddFbHandler(IUIFBHandler fbHandler)
		{
			// Duplicates are ignored, so a row is never updated twice in a single pass.
			if (!fbHandlers.Contains(fbHandler))
			{
				fbHandlers.Add(fbHandler);
			}
		}

		public virtual void RemoveFbHandler(IUIFBHandler fbHandler)
		{
			fbHandlers.Remove(fbHandler);
		}

		public virtual void Clear()
		{
			fbHandlers.Clear();
		}

		public void OnBecomeVisible()
		{
			// Vector2.zero means y = 0. With 7 objects per screen this gives centre 6 and covers
			// rows 0 to 13.
			OnScrollValueChanged(Vector2.zero);
		}

		protected void OnScrollValueChanged(Vector2 value)
		{
			// Maps normalised y (1 at the top, 0 at the bottom) to a row index. For example, with
			// 7 per screen, y = 1 gives 0 and y = 0.5 gives floor(3.0) = 3.
			int centerIndex = Mathf.FloorToInt((value.y - 1f) * (objectsPerScreen - 1) * -1f);
			int from = Mathf.Max(0, centerIndex - objectsPerScreen);
			// The window spans one screen on each side of the centre, clipped to the list, so with
			// centre 3 and 7 per screen it covers indices 0 to 10.
			int to = Mathf.Min(fbHandlers.Count, centerIndex + objectsPerScreen + 1);
			// Walks backwards because handlers are removed inside the loop, and removing from the
			// end keeps the lower indices still to be visited valid.
			for (int i = to - 1; i >= from; i--)
			{
				IUIFBHandler fbHandler = fbHandlers[i];
				// While the object is inactive nothing is updated or removed, so those rows stay
				// queued for a later pass.
				if (base.gameObject.activeInHierarchy)
				{
					Image avatar = fbHandler.Avatar;
					MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.UpdateAvatar(fbHandler.Aid, fbHandler.Fb, ref avatar);
					RemoveFbHandler(fbHandler);
				}
			}
		}
	}
}
