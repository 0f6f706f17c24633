/*
 * Asset holding the daily hour bounds and the list of notification items that the controller walks
 * when scheduling.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Notifications
{
    [CreateAssetMenu(menuName = "Scriptable Objects/Notifications/Settings")]
    public class NotificationsSettings : ScriptableObject
    {
        [SerializeField]
        public int disableFrom;
        [SerializeField]
        public int disableTo;
        [SerializeField]
        public List<NotificationsItem> items = new List<NotificationsItem>();

        public int Count => items.Count;

        /// <summary>
        /// Returns the first item with a matching key, or null when none matches.
        /// </summary>
        public NotificationsItem GetItem(string key)
        {
            return items.Find(x => x.notificationKey == key);
        }
    }
}
