/*
 * Persists in-game event state. EventPrefs is a list-backed string key/value store. EventData
 * keeps a runtime list of SEvent objects, including its subclasses, that Unity does not serialize
 * directly. Before serialization it is converted into JSON elements in items by
 * SerializationHelper, and after deserialization it is rebuilt from them. Update only asks the
 * EventController to save, and Apply does nothing.
 */
using System;
using System.Collections.Generic;
using InGameEvents;

using UnityEngine;

[System.Serializable]
public class EventPrefs
{
	[System.Serializable]
	public struct EventPrefData
	{
		public string k;
		public string v;

		public EventPrefData(string key, string value)
		{
			k = key;
			v = value;
		}
	}
	
	[SerializeField]
	private List<EventPrefData> d = new List<EventPrefData>();

	public void SetString(string key, string value)
	{
		// A linear search; when a key occurs more than once, only the first entry is used.
		int index = d.FindIndex(x => x.k == key);

		if (index == -1)
		{
			d.Add(new EventPrefData(key, value));
		}
		else
		{
			// EventPrefData is a struct, so the list returns a copy. The copy is changed and
			// written back, because setting d[index].v directly would not compile.
			EventPrefData t = d[index];
			t.v = value;
			d[index] = t;
		}
	}
	
	public string GetString(string key)
	{
		// For a missing key, Find returns default(EventPrefData), so this returns null instead of
		// throwing.
		return d.Find(x => x.k == key).v;
	}

	public bool HasString(string key)
	{
		// A key stored with an empty string counts as absent.
		return !string.IsNullOrEmpty(GetString(key));
	}
}

[Serializable]
public class EventData : BaseData, ISerializationCallbackReceiver
{
	[Serializable]
	public class SEvent
	{
		public string id;

		public SoftCurrencyType currencyType;
		public bool started;
		public int progress;
		public int startDate;
		public int endDate;

		public bool viewedStartCutscene;
		public bool viewedFinishCutscene;
		
		public List<int> rewards = new List<int>();
		public List<int> cutscenes = new List<int>();
	}

	[Serializable]
	public class STournamentEvent : SEvent
	{
		[Serializable]
		public struct STournamentPart
		{
			public string id;

			public TournamentEventItem.TournamentType t;
			public TournamentEventItem.TournamentStatus st;

			public int et;
			public int pos;
			public int s;
			public int prevScores;
			public int ins;
			public int rd;
			public int pins;
		}

		public int j;
		public List<STournamentPart> ps = new List<STournamentPart>();
		public List<TournamentPart.TournamentProcessData> tpd = new List<TournamentPart.TournamentProcessData>();
	}
	
	[Serializable]
    public class SInfinityEvent : SEvent
	{
	    public List<LevelBlock> levelBlocks = new List<LevelBlock>();
	}

	[Serializable]
	public class SPiggyBankEvent : SEvent
	{
		public int isa; // isActive;
		public int balance;
		public string segmentId;
	}

	[Serializable]
	public class SFirstAtemptEvent : SEvent
	{
		public int cb; // Completed
		public int cc;// Claimed
		public int lv; // Level
	}

	[Serializable]
	public class SItemShopEvent : SEvent
	{
		public List<int> receivedToys = new List<int>();
	}

	/// <summary>
	/// This list is not serialized itself; its contents survive only through items.
	/// </summary>
	[NonSerialized]
	protected List<SEvent> m_Events  = new List<SEvent>();
	
	[SerializeField] 
	protected List<SerializationHelper.JSONSerializedElement> items = new List<SerializationHelper.JSONSerializedElement>();
	
	[SerializeField] 
	protected EventPrefs m_Prefs = new EventPrefs();
	
	public override void Apply()
	{
	}

	public override void Update()
	{
		InGameEvents.EventController controller = GameController.Instance.EventController;
		
		// Without a controller there is nothing to capture and the save is left as it was.
		if(controller == null)
			return;
		
		controller.Save();
	}
	
	public EventPrefs GetPrefs()
	{
		return m_Prefs; 
	}
	
	public SEvent GetEventSave(string id)
	{
		return m_Events.Find(x => x.id == id);
	}
	
	public SEvent Find(Predicate<SEvent> match)
	{
		return  m_Events.Find(match);
	}
	
	public SEvent GetEventSave(int index)
	{
		// Throws ArgumentOutOfRangeException for an index outside 0 to GetCount() - 1.
		return m_Events[index];
	}

	public int GetCount()
	{
		return m_Events.Count;
	}

	public void Clear()
	{
		m_Events.Clear();
	}
	
	public void AddEvent(SEvent sEventData)
	{
		m_Events.Add(sEventData);
	}
	
	public void RemoveEvent(SEvent sEventData)
	{
		m_Events.Remove(sEventData);
	}

	public void OnBeforeSerialize()
	{
		// Unity calls this before writing, so items is refilled from the current m_Events every
		// time.
		SerializationHelper.SerializeNoAlloc(m_Events, ref items);
	}

	public void OnAfterDeserialize()
	{
		SerializationHelper.DeserializeNoAlloc(items, ref m_Events);
	}
}
