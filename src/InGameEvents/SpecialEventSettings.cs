/*
 * Settings asset listing event templates and offline events; lookups by id return the result of
 * Clone on the first matching template.
 */
using System.Collections.Generic;
using UnityEngine;

namespace InGameEvents
{
    [CreateAssetMenu(menuName = "SpecialEvent/SpecialEventSettings")]
    public class SpecialEventSettings : ScriptableObject
    {
        [Expanded]
        public List<EventItem> items;
        [Expanded]
        public OfflineEventSettings offlineEvents;

        public int sleepTimeForUpdate = 300;

        public EventItem GetItem(string id)
        {
            // Find returns the first template with this id, so a duplicate id later in the list is
            // never used.
            EventItem item = items.Find(x => x.id == id);
            if (item != null)
            {
                // The result is null when no template matches or when Clone does not return an
                // EventItem.
                item = item.Clone() as EventItem;
            }
            return item;
        }

        public bool TryGetItem(string id, out EventItem item)
        {
            item = this.GetItem(id);
            if (item == null)
            {
                return false;
            }

            return true;
        }
    }
}
