/*
 * Common fields for every event; SerializeHelper writes each public field under its own name, so
 * renaming a field changes the JSON key that is sent.
 */
using Backoffice.SessionData;
using UnityEngine;

namespace Backoffice.SessionEventParams
{
    public abstract class EventParams
    {
        public string event_name = string.Empty;
        public long event_ts;
        public int event_order;
        public int network_id;
        public long client_ts;
        public string cluster_id = "0702_02_10_0_0";
        public string player_id = string.Empty;
        public string session_id = string.Empty;
        public string log_source_id = string.Empty;
        public bool is_offline_action;
        public string game_version = "1.3.0";
    }
}
