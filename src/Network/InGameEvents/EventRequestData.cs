/*
 * Post body for the event-list request, carrying one boolean flag.
 */
using System;

namespace Network.InGameEvents
{
	[Serializable]
	public class EventRequestData : JSONUtilityData
	{
		public bool ts;
	}
}
