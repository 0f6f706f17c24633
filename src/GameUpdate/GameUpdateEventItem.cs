/*
 * Special event item that skips its notification element and popup when no notification object
 * name or popup name is set. Otherwise it defers to the base special event behaviour.
 */
namespace GameUpdate
{
	using InGameEvents;
	using UnityEngine;

	[CreateAssetMenu(menuName = "SpecialEvent/GameUpdateEventItem")]
	public class GameUpdateEventItem : SpecialEventItem
	{
		public override UIEventNotification GetNotificationElementPrefab()
		{
			if (string.IsNullOrEmpty(notificationObject.name))
			{
				return null;
			}
			return base.GetNotificationElementPrefab();
		}

		public override void ShowPopup()
		{
			if (string.IsNullOrEmpty(popupName))
			{
				return;
			}
			base.ShowPopup();
		}

		public override void ShowNotificationItem()
		{
			// An empty name means no notification item is shown, which matches
			// GetNotificationElementPrefab returning null.
			if (string.IsNullOrEmpty(notificationObject.name))
			{
				return;
			}
			base.ShowNotificationItem();
		}
	}
}
