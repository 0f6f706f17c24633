/*
 * Server response holding an array of event records, which can be null.
 */
using System;

namespace Network.InGameEvents
{
	[Serializable]
	public class EventsResponse : BaseServerResponse
	{
		public EventData[] data;
	}
}
