/*
 * Persists tracking counters and a set of event keys. AddEvent defers insertion to the end of the
 * frame and skips keys already present. Apply fills in a missing first entry time and ip, then
 * hands the stats to ITrackerDataHandler instances through AnalyticsController.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrackerData : BaseData
{
	[System.Serializable]
	public class STracker
	{
		public string ip;
		public int adsWatched;
		public int firstEntryTime;
		public int days;
		public int sessionsCount;
		public int purchases;
		public int logins;
		public CyleTra.TrackerClientDTO pci;
	}

	[SerializeField]
	private List<string> events = new List<string>();

	public STracker adjustStats = new STracker();

	public int lastSessionData;

	public bool IsEventTracked(string key)
	{
		return events.Contains(key);
	}

	public void RemoveEvent(string key)
	{
		events.Remove(key);
	}

	public void AddEvent(string key)
	{
		// Insertion is deferred, so IsEventTracked returns false for this key until the end of the
		// frame, and two AddEvent calls in one frame still store it once.
		InvokeHelper.Invoke(DelayedAddEvent, key, new WaitForEndOfFrame());
	}

	private void DelayedAddEvent(string key)
	{
		if (!IsEventTracked(key))
		{
			events.Add(key);
		}
	}

	public override void Apply()
	{
		adjustStats.firstEntryTime = adjustStats.firstEntryTime != 0
			? adjustStats.firstEntryTime
			: DateTimeUtils.GetCurrentTime();
		// A null ip becomes an empty string.
		adjustStats.ip = !string.IsNullOrEmpty(adjustStats.ip) ? adjustStats.ip : string.Empty;
		var analyticsController = MonoSingleton<AnalyticsController>.Instance;
		analyticsController.Call<ITrackerDataHandler>(x => { x.SetData(adjustStats); });
	}

	public void AddSession()
	{
		adjustStats.sessionsCount++;
		// Whole days since first entry, with times in seconds: 200000 seconds elapsed divided by
		// 86400 gives 2.
		adjustStats.days = (DateTimeUtils.GetCurrentTime() - adjustStats.firstEntryTime) / 86400;
	}

	public void AddLogin()
	{
		adjustStats.logins++;
	}

	public void AddAds()
	{
		adjustStats.adsWatched++;
	}

	public void AddPurchase()
	{
		adjustStats.purchases++;
	}
}
