/*
 * Moves events between the cached user progress and a list of live EventItem objects. Load builds
 * events from saved records by using settings templates, Save rewrites the store from the list,
 * and LoadEvent fills one existing item from its saved record.
 */
using System.Collections.Generic;
using UnityEngine;


namespace InGameEvents.Storage
{
	public class EventStorageHandler : IStorageHandler
	{
		public void Load(ref List<EventItem> events, SpecialEventSettings settings)
		{
			var eventData = GlobalStorageController.Instance.LocalStorage.CachedUserProgress
				.eventData;

			var count = eventData.GetCount();
			for (int i = 0; i < count; i++)
			{
				var data = eventData.GetEventSave(i);
				//if this event already exists - exclude it from save
				{
					// An id already in the list keeps the live object, and its saved record is
					// skipped.
					var eventItem = events.Find(x => x.id == data.id);
					if (eventItem)
					{
						continue;
					}
				}

				EventItem handler;
				if (settings.TryGetItem(data.id, out handler))
				{
					if (handler is ISaveEvent)
					{
						var saveEvent = handler as ISaveEvent;
						// Prefs are set before Load, so the item already has them while it reads
						// its record.
						saveEvent.EventPrefs = eventData.GetPrefs();
						saveEvent.Load(data);
						// Ended events are not added. EndEvent is called on them and their record
						// is removed, and i and count are stepped back by one so the same index is
						// read again against the shorter list.
						if (!handler.IsEventEnd())
						{
							events.Add(handler);
						}
						else
						{
							handler.EndEvent();
							eventData.RemoveEvent(data);
							i--;
							count--;
						}
					}
					else
					{
						Debug.LogErrorFormat("Event {0} is not ISaveEvent", handler.name);
					}
				}
			}
		}

		public void Save(ref List<EventItem> events)
		{
			var eventData = GlobalStorageController.Instance.LocalStorage.CachedUserProgress
				.eventData;

			// The store is cleared first, so events missing from the list, or all events when the
			// list is null, are dropped from saved data.
			eventData.Clear();

			if (events == null)
			{
				return;
			}

			for (int i = 0; i < events.Count; i++)
			{
				var eventItem = events[i];
				if (eventItem is ISaveEvent)
				{
					var saveHandler = eventItem as ISaveEvent;
					// Each event writes into its own reused record, which is then added back to
					// the store.
					var saveData = saveHandler.GetSaveData();
					saveHandler.Save(saveData);
					eventData.AddEvent(saveData);
				}
			}
		}

		public void LoadEvent(ref EventItem item)
		{
			var eventData = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.eventData;

			var saveHandler = item as ISaveEvent;
			if (saveHandler != null)
			{
				saveHandler.EventPrefs = eventData.GetPrefs();
				var eventSave = eventData.GetEventSave(item.id);
				// With no saved record, the item keeps its current values and only gets prefs.
				if (eventSave != null)
				{
					saveHandler.Load(eventSave);
				}
			}
		}
	}
}
