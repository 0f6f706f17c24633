// Stand-in for Unity LiveTune's static LiveTune class (namespace Unity.LiveTune; the game's own
// Unity/LiveTune/LiveTune.cs with LiveTuneMeta and SegmentConfig stays). With no LiveTune service to
// ask, Init answers on the next frame with the default settings as the baseline segment; performance
// snapshots are kept by name and time.
using System;
using SdkStandIn;
using UnityEngine;

namespace Unity.LiveTune
{
    public static class LiveTune
    {
        public enum Endpoint { Production, Sandbox }

        public const string BaselineSegmentName = "Baseline";

        static string snapshotName;
        static float snapshotEndsAt = float.PositiveInfinity;

        public static SegmentConfig CurrentSegment { get; private set; }

        public static void Init(string appVersion, bool enableLogging, object defaultSettings, Action<string, bool, string> onSettings, Endpoint endpoint)
        {
            string json = defaultSettings != null ? JsonUtility.ToJson(defaultSettings) : "{}";
            CurrentSegment = new SegmentConfig("baseline", true, json, "", BaselineSegmentName);
            if (onSettings != null) SdkCallbacks.NextFrame(() => onSettings(json, true, BaselineSegmentName));
        }

        public static void ChangeTargetFrameRate(int frameRate)
        {
            Application.targetFrameRate = frameRate;
        }

        public static void StartSnapshot(string name)
        {
            snapshotName = name;
            snapshotEndsAt = float.PositiveInfinity;
        }

        // A snapshot that ends by itself after durationMs milliseconds.
        public static void StartTimedSnapshot(string name, long durationMs)
        {
            snapshotName = name;
            snapshotEndsAt = Time.realtimeSinceStartup + durationMs / 1000f;
        }

        public static void EndSnapshot()
        {
            snapshotName = null;
        }

        public static bool IsSnapshotRunning()
        {
            if (snapshotName != null && Time.realtimeSinceStartup >= snapshotEndsAt) snapshotName = null;
            return snapshotName != null;
        }
    }
}
