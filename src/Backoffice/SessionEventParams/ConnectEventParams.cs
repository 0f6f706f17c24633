/*
 * The CONNECT event, adding a connection type id and the main level to the common EventParams
 * fields.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class ConnectEventParams : EventParams
    {
        public int mobile_connect_type_id;
        public int main_level;

        public ConnectEventParams()
        {
            event_name = "CONNECT";
        }
    }
}
