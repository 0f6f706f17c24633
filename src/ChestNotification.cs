/*
 * Notification that shows one animated icon per chest part of a composite event and refreshes them
 * once a second while enabled: an icon is visible when its chest is available, and its animator
 * runs only while that chest's reward can be taken.
 */
using Chests;
using System.Collections.Generic;
using UnityEngine;

public class ChestNotification : UIEventNotification
{
    public RectTransform iconsRoot;
    public List<Animator> icons = new List<Animator>();

    private List<ChestPart> parts = new List<ChestPart>();

    public override void Init(InGameEvents.EventItem item)
    {
        // Precondition: item must be a CompositeEventItem, as the result of the as-cast is used
        // without a null check.
        var eventItem = item as InGameEvents.CompositeEventItem;
        parts = eventItem.GetParts<ChestPart>();
        m_Item = item;
    }

    public void UpdateChestsState()
    {
        // icons is indexed by part position, so it needs at least as many entries as there are
        // parts.
        for (int i = 0; i < parts.Count; i++)
        {
            icons[i].gameObject.SetActive(parts[i].IsChestAvailable);
            icons[i].enabled = parts[i].CanGetReward;
        }
    }

    private void OnEnable()
    {
        if (timerUpdater)
            timerUpdater.StartUpdater(UpdateChestsState, 1f);
    }

    private void OnDisable()
    {
        if (timerUpdater)
            timerUpdater.StopUpdater();
    }
}
