/*
 * Lists the ids of the currently loaded in-game events and ends whichever one is clicked. Ending
 * sets the event's end date to zero, refreshes the events, and can also drop the event from the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using InGameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class TestEndEventDropdown : MonoBehaviour
{
    public TMP_Text lastSelected;
    public TestDropDown eventsDropDown;
    /// <summary>
    /// When true, the ended event is also removed from the controller's event list.
    /// </summary>
    public bool RemoveOnEnd { get; set; }

    private void OnEnable()
    {
        UpdateOptions();
    }

    /// <summary>
    /// Active rows are destroyed first so the list reflects the current events each time the
    /// component is enabled.
    /// </summary>
    public void UpdateOptions()
    {
        foreach (Transform transform in eventsDropDown.root)
        {
            if (transform != null && transform.gameObject.activeSelf)
            {
                Destroy(transform.gameObject);
            }
        }

        var events = MonoSingleton<GameController>.Instance.EventController.Events;
        var eventsNames = events.Select(x => x.id).ToList();
        eventsDropDown.SetOptions(eventsNames, lastSelected, () => { EndEvent(lastSelected.text); });
    }

    public void EndEvent(string eventName)
    {
        var eventItem = MonoSingleton<GameController>.Instance.EventController.GetByKey(eventName);
        eventItem.EndDate = 0;

        // Runs while the event is still in the list, so the refresh sees its zero end date before
        // any removal.
        MonoSingleton<GameController>.Instance.EventController.UpdateEvents();

        if (RemoveOnEnd)
        {
            MonoSingleton<GameController>.Instance.EventController.Events.Remove(eventItem);
        }
    }
}
