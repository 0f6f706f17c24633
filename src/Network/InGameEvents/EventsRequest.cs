/*
 * Post request type that sends EventRequestData and expects an EventsResponse.
 */
using System;

namespace Network.InGameEvents
{
	[Serializable]
	public class EventsRequest : GameServerPostRequest<EventRequestData, EventsResponse>
	{
	}
}
