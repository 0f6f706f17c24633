/*
 * Keeps the inbox list of request elements in step with a list of RequestInfo objects. New items
 * get an element cloned from the template that matches their type, and elements whose origin has
 * left the list are removed. Each added element is given a reference back to this container.
 */
using System.Collections.Generic;

using UnityEngine;

public class UILivesInboxContainer : UIContainer<UIRequestItem, RequestInfo, int>
{
	public UIServerRequestItem requestItem;

	public UIGiftRequestItem giftItem;

	public UIServerLetterItem letterItem;

	protected override int GetKey(RequestInfo origin)
	{
		return origin.GetHashCode();
	}

	public void UpdateContainer(List<RequestInfo> list)
	{
		foreach (RequestInfo item in list)
		{
			if (!Contains(item))
			{
				if (item is PackRequestInfo)
				{
					elementTemplate = giftItem;
				}
				else if (item is ServerLetterInfo)
				{
					elementTemplate = letterItem;
				}
				else if (item is ServerRequestInfo)
				{
					elementTemplate = requestItem;
				}
				Add(item);
			}
		}
		// The removal scan runs only when the counts differ, e.g. 4 elements shown for a 3-item
		// list.
		if (Count() != list.Count)
		{
			List<UIRequestItem> toRemove = new List<UIRequestItem>();
			foreach (UIRequestItem value in _elements.Values)
			{
				if (!list.Contains(value.Origin))
				{
					toRemove.Add(value);
				}
			}
			for (int i = toRemove.Count - 1; i > -1; i--)
			{
				Remove(toRemove[i]);
			}
		}
		base.UpdateContainer();
	}

	protected override UIRequestItem Add(RequestInfo origin)
	{
		UIRequestItem requestElement = base.Add(origin);
		requestElement.InboxContainer = this;
		return requestElement;
	}
}
