/*
 * Event notification that also shows its extra item only while the event's shop part can buy. This
 * is checked on each timer update.
 */
using UnityEngine;
using InGameEvents;

public class UIHalloweenNotification : UIEventNotification
{
	public GameObject notificationItem;

	protected ShopEventPart _shopPart;
	public override void Init(EventItem item)
	{
		base.Init(item);
		var halloweenEventItem = item as CompositeEventItem;
		_shopPart = halloweenEventItem.GetPart<ShopEventPart>();
	}

	protected override void UpdateTimerText()
	{
		base.UpdateTimerText();
		if (_shopPart == null || notificationItem == null)
		{
			return;
		}
		// Without a shop part or an item, only the base timer update runs.
		notificationItem.SetActive(_shopPart.CanBuy());
	}
}
