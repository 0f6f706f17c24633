/*
 * Keeps the live event notification elements, keyed by event item id, together with the anchors
 * they are placed under. CreateNotification instantiates the item's prefab under the anchor whose
 * value matches the item's anchor, registers the element and calls its Init. RemoveNotification
 * and RemoveAllNotifications destroy elements and drop them from the map. Showing and hiding
 * animates each anchor that has an animation, not individual notifications.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEventNotificationController : MonoBehaviour
{
    public List<UINotificationAnchor> placements = new List<UINotificationAnchor>();
    public Dictionary<string, UIEventNotification> notifications = new Dictionary<string, UIEventNotification>();

    public void CreateNotification(InGameEvents.EventItem item)
    {
        var iePrefab = item.GetNotificationElementPrefab();
        // A missing prefab creates nothing, and the error is logged only in debug mode.
        if (iePrefab == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogErrorFormat("{0} notification is null", item.id);
            }
            return;
        }
        var anchor = placements.Find(x => x.anchor == item.anchor);
        // If no anchor matches the item's anchor value, the item simply gets no notification.
        if (anchor)
        {
            var ie = Instantiate(iePrefab.gameObject, anchor.root).GetComponent<UIEventNotification>();
            AssetReferenceUtils.LoadAssets(ie.gameObject);
            // Dictionary.Add throws on an id that is already present, so an item must be removed
            // before it is created again.
            notifications.Add(item.id, ie);
            ie.Init(item);
        }
    }

    public void RemoveNotification(InGameEvents.EventItem item)
    {
        UIEventNotification _ie;
        if (TryGetNotification(item, out _ie))
        {
            notifications.Remove(item.id);
            Destroy(_ie.gameObject);
        }
    }

    public void RemoveAllNotifications()
    {
        foreach (var nt in notifications)
        {
            Destroy(nt.Value.gameObject);
        }
        notifications.Clear();
    }

    public bool TryGetNotification(InGameEvents.EventItem item, out UIEventNotification notification)
    {
        return notifications.TryGetValue(item.id, out notification);
    }

    public void HideNotifications()
    {
        for (int i = 0; i < placements.Count; ++i)
        {
            var anchor = placements[i];
            if (anchor.anchorAnimation)
            {
                anchor.anchorAnimation.HideElement(UIAnimationMode.Default);
            }
        }
    }

    public void ShowNotifications()
    {
        for (int i = 0; i < placements.Count; ++i)
        {
            var anchor = placements[i];
            if (anchor.anchorAnimation)
            {
                anchor.anchorAnimation.ShowElement(UIAnimationMode.Default);
            }
        }
    }

}
