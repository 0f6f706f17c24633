/*
 * An event with a caller-chosen name; only the string constructor sets the name and creates
 * customParams, whose pairs are merged into the event's JSON.
 */
using System;
using Backoffice.SessionData;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class CustomEventParams : EventParams
    {
        public CustomParamsSessionData customParams;

        public CustomEventParams()
        {
        }

        public CustomEventParams(string event_name)
        {
            this.event_name = event_name;
            this.customParams = new CustomParamsSessionData();
        }
    }
}
