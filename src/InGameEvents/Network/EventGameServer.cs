/*
 * Requests the event list from the game server and hands the returned event data to one
 * caller-supplied callback.
 */
using System;
using Network.InGameEvents;

namespace InGameEvents.Network
{
    public class EventGameServer : IServerHandler
    {
        private Action<IServerEventData[]> m_GetEventsCallback;

        public EventGameServer(IServer api)
        {
            Server = api;
        }

        private IServer Server { get; set; }

        public void GetEvents(Action<IServerEventData[]> callback)
        {
            // Holds only one callback, so a second call before the response arrives replaces the
            // first.
            m_GetEventsCallback = callback;

			//events.list
			var getEventsRequest = new EventsRequest();
			getEventsRequest.path = "events.list.authorize";
			getEventsRequest.postData = new EventRequestData();
			getEventsRequest.postData.ts = true;
			getEventsRequest.callback = OnGetEvents;
			// The reply reaches OnGetEvents through the request's callback.
			Server.Post(getEventsRequest);
        }

        protected void OnGetEvents(EventsResponse responce)
        {
            // A null response is passed on as null, so callers must handle a missing list.
            if (responce != null)
            {
                m_GetEventsCallback(responce.data);
            }
            else
            {
                m_GetEventsCallback(null);
            }
        }
    }
}
