/*
 * Asset holding event templates; lookups return a Clone of the first item with a matching id, or
 * null when none matches, and TryGetItem wraps that as a bool.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "SpecialEvent/SpecialEventSettings")]
public class SpecialEventSettings : ScriptableObject
{
    [Expanded]
	public List<EventItem> items;

    public EventItem GetItem(string id)
	{
		EventItem item = this.items.Find(x => x.id == id);
		if (item != null)
		{
            item = (item.Clone() as EventItem);
        }
		return item;
	}

	public bool TryGetItem(string id, out EventItem item)
	{
		item = this.GetItem(id);
		if (item == null) {
			return false;
		}
		return true;
	}
}
