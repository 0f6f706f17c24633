/*
 * Keeps the live special events keyed by id, merging locally saved progress with the server's
 * event list. Init loads saved events from cached user progress and starts them, then requests
 * events from the server; the response updates dates of known events or adds new ones cloned from
 * settings, and starts events again. UpdateEvents is the periodic path that ends expired events
 * and starts or updates available ones. Clear destroys every event object and flags the controller
 * so the next Restart runs a full Init.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Server;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class EventController
{
	protected SpecialEventSettings m_Settings;
	protected bool m_ReInit;
	protected Dictionary<string, EventItem> m_Events = new Dictionary<string, EventItem>();
	
	public EventController()
	{
		this.Init();
	}

	public Dictionary<string, EventItem> Events {
		get { return this.m_Events; }
	}

	public void Init()
	{
		// Settings must be loaded before Load, because both Load and AddEventByJson create items
		// through TryGetItem on them.
		this.m_Settings = MonoSingleton<AssetBundlesLoader>.Instance.GetSpecialEventsSettings();
		this.Load();
		MonoSingleton<Assets.Scripts.Server.Server>.Instance.GetEvents(this.OnGotSpecialEvents);
	}

	public void OnGotSpecialEvents(bool success, string resp)
	{
		if(success) {
			// A malformed response throws inside AddEventByJson; the error is only logged, and
			// events added before the throw stay in the dictionary.
			try {
				this.AddEventByJson(resp);
				this.StartEvents();
			}
			catch(Exception ex)
			{
				UnityEngine.Debug.LogError(ex.Message);
			}
		}
	}

	private void Load()
	{
		EventData eventData = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.eventData;
		for (int i = 0; i < eventData.events.Count; i++) 
		{
			EventItem item;
			// Saved ids that no longer exist in settings are skipped; ended events get EndEvent
			// but are not kept.
			if(this.m_Settings.TryGetItem(eventData.events[i].id, out item))
			{
				item.Load(eventData.events[i]);
				if(!item.IsEventEnd()) {
					this.m_Events.Add(eventData.events[i].id, item);

					if (item.IsAvailable())
					{
					    item.Init();
                    }
				}
				else {
					item.EndEvent();
				}
			}
		}
		
		this.StartEvents();
	}

	private void AddEventByJson(string resp)
	{
		JSONArray eventsJson = JSONNode.Parse(resp)["data"] as JSONArray;
		string startDateStr = null;
		string endDateStr = null;

		for(int i = 0; i < eventsJson.Count; i++) {
			JSONNode node = eventsJson[i];
			string id = (string)node["id"];
			EventData.SEvent eventData = null;
			EventItem item;
			startDateStr = (string)node["start"];
			endDateStr = (string)node["end"];

			// Known events only receive new dates; unknown ids are cloned from settings and
			// dropped if already over.
			if(this.m_Events.TryGetValue(id, out item)) {
				item.StartDate = DateTimeUtils.ParceDateString(startDateStr);
				item.EndDate = DateTimeUtils.ParceDateString(endDateStr);
			}
			else if(this.m_Settings.TryGetItem(id, out item)) {
				int startDate = DateTimeUtils.ParceDateString(startDateStr);
				int endDate = DateTimeUtils.ParceDateString(endDateStr);
				item.StartDate = startDate;
				item.EndDate = endDate;
				if(item.IsEventEnd()) {
					continue;
				}

				this.m_Events.Add(id, item);
				eventData = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.eventData.GetEventSave(id);
				if(eventData != null) {
					item.Load(eventData);
				}
				// Dates are assigned again after Load so the server's start and end win over
				// whatever Load set.
				item.StartDate = startDate;
				item.EndDate = endDate;

				if (item.IsAvailable())
				{
				    item.Init();
                }
			}
		}
	}

	public void Clear()
	{
		// Tells Restart to rebuild the dictionary from settings and saved progress.
		this.m_ReInit = true;
		
		foreach (KeyValuePair<string, EventItem> item in this.m_Events) {
			// Items are Unity objects cloned from settings, so each is destroyed before the
			// dictionary is emptied.
			UnityEngine.Object.Destroy(item.Value);
		}
		this.m_Events.Clear();
	}

	public void Restart()
	{
		if (this.m_ReInit) {
			this.m_ReInit = false;
			this.Init();
		}
		else {
			foreach (KeyValuePair<string, EventItem> kvp in this.m_Events) {
				if (kvp.Value.IsAvailable()) {
					kvp.Value.Init();
				}
			}
		}
	}
	
	public void StartEvents()
	{
		ShowSpecialEventNotificationOnLocation();
		
		foreach (KeyValuePair<string, EventItem> eventItem in this.m_Events) {
			if (eventItem.Value.IsAvailable()) {
				eventItem.Value.StartEvent();
			}
		}
	}

	public void UpdateEvents()
	{
		ShowSpecialEventNotificationOnLocation();

		foreach (var eventItem in this.m_Events) {
			EventItem item = eventItem.Value;
			// Ended events are checked first so an expired event is never started or updated; an
			// available one not yet started is started here.
			if (item.IsEventEnd()) {
				item.EndEvent();
				continue;
			}
			if(item.IsAvailable()) {
				if (item.IsStarted()) {
					item.UpdateEvent();
				}
				else {
					item.StartEvent();
				}
			}
		}
	}

	public void ShowSpecialEventNotificationOnLocation()
	{
		if (this.m_Events == null) return;

		var neededSceneName = "ZooScene";
		var activeScene = SceneManager.GetActiveScene();
		// Notifications are rebuilt from scratch on each call, and only while the zoo scene is
		// active.
		if (!neededSceneName.Equals(activeScene.name)) return;

		var uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");

		uiGameWindow.eventNotificationController.RemoveAllNotifications();

		// Create special events notifications
		foreach (var eventItemEntry in this.m_Events) {
			if (eventItemEntry.Value.IsAvailable()) {
				uiGameWindow.eventNotificationController.CreateNotification(eventItemEntry.Value as SpecialEventItem);
			}	
		}
	}

	public EventItem GetByKey(string key)
	{
		// Throws KeyNotFoundException for an unknown key; TryGetByKey avoids that.
		return this.m_Events[key];
	}

	public List<Match3Engine.IMatch3TaskLogic> GetMatch3TaskLogics()
	{
		List<Match3Engine.IMatch3TaskLogic> tasks = new List<Match3Engine.IMatch3TaskLogic>();
		
		foreach (var eventItem in this.m_Events) {
			// Only started, available and inited special events contribute, each at most one task
			// part; Unity's bool check on the part drops missing ones.
			if (eventItem.Value.IsAvailableAndInited() 
			    && eventItem.Value.IsStarted() )
			{
			    if (eventItem.Value is SpecialEventItem)
			    {
			        var part = (eventItem.Value as SpecialEventItem).GetPart<Match3TaskLogicEventPart>();
			        if (part) {
			            tasks.Add(part);
			        }
                }
			}
		}

		return tasks;
	}

	public void AddUIEventWindows(string windowId)
	{
		foreach (var eventItem in this.m_Events) {
			if (eventItem.Value.IsStarted()
			    && eventItem.Value.IsAvailable()
			    && eventItem.Value is SpecialEventItem)
			{
			    var parts = (eventItem.Value as SpecialEventItem).GetParts<UIEventPart>();

			    for (int i = 0; i < parts.Count; i++)
			    {
			        parts[i].AddUIToWindows(windowId);
			    }
			}
		}
	}

	public bool TryGetByKey(string key, out EventItem item)
	{
	    return this.m_Events.TryGetValue(key, out item);
	}

    public bool HasEvent(string key)
	{
	    return this.m_Events.ContainsKey(key);
	}
}
