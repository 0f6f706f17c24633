/*
 * Holds a version string and a serializable record of one segment's configuration: its id, name,
 * baseline flag, settings JSON, an optional qs_ settings JSON and a config hash, all set by the
 * constructor.
 */
using System;
using UnityEngine;

namespace Unity.LiveTune
{
    public static class LiveTuneMeta
    {

        public static string version = "1.0";
    }
    [Serializable]
    public class SegmentConfig
    {
        public string segment_id;
        
        public bool is_baseline;

        public string settingsJson;

        public string qs_settingsJson;

        public string config_hash;

        public string segment_name;

        /// <summary>
        /// qs_settingsJson stays null when the caller leaves it out.
        /// </summary>
        public SegmentConfig(string segment_id, bool is_baseline, string settingsJson, string config_hash, string segment_name, string qs_settingsJson=null)
        {
            this.segment_id = segment_id;
            this.is_baseline = is_baseline;
            this.settingsJson = settingsJson;
            this.qs_settingsJson = qs_settingsJson;
            this.config_hash = config_hash;
            this.segment_name = segment_name;
        }
    }
}
