/*
 * Server event record; start and end come in milliseconds and are turned into whole seconds, e.g.
 * start 5999 gives StartDate 5.
 */
using System;
using UnityEngine;

namespace Network.InGameEvents
{
	[Serializable]
	public class EventData : JSONUtilityData, global::InGameEvents.Network.IServerEventData
	{
		public string id;
		public int priority;
		public long start;
		public long end;

		public string Id { get { return id; } }
		public int Priority { get { return priority; } }
		public int StartDate { get { return (int)(start / 1000); } }
		public int EndDate { get { return (int)(end/1000);  } }
	}
}
