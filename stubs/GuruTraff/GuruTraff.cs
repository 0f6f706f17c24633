// Stand-in for the GuruTraff ads SDK (namespace GuruTraffSDK: GuruTraff, AdError). No video is ever
// ready (no fill) unless a test makes one ready with the stand-in-only GuruTraffStandIn.MakeVideoReady;
// showing it then reports, on the next frame, through the SDK's events: reward received (completed),
// dismissed (skipped) or failed. Purchase events are accepted and dropped.
using System;
using System.Collections.Generic;
using SdkStandIn;

namespace GuruTraffSDK
{
    public class AdError
    {
        public AdError(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; }
        public string Message { get; }

        public override string ToString() { return Code + ": " + Message; }
    }

    public static class GuruTraff
    {
        internal static string appId;

        public static string AppUserId { get; set; }

        public static event Action<string> VideoReceiveReward;
        public static event Action<string, AdError> VideoDidFailToLoad;
        public static event Action<string> VideoDidDismiss;

        public static void Initialize(string appId)
        {
            GuruTraff.appId = appId;
        }

        public static bool IsReadyVideo(string placement)
        {
            return appId != null && GuruTraffStandIn.IsReady(placement);
        }

        // Asks the SDK to load a video; with no fill nothing arrives.
        public static void CacheVideo(string placement)
        {
        }

        public static void ShowVideo(string placement)
        {
            if (!IsReadyVideo(placement))
            {
                SdkCallbacks.NextFrame(() => VideoDidFailToLoad?.Invoke(placement, new AdError(204, "No fill")));
                return;
            }
            AdOutcome outcome = GuruTraffStandIn.Take(placement);
            SdkCallbacks.NextFrame(() =>
            {
                if (outcome == AdOutcome.Completed) VideoReceiveReward?.Invoke(placement);
                else if (outcome == AdOutcome.Skipped) VideoDidDismiss?.Invoke(placement);
                else VideoDidFailToLoad?.Invoke(placement, new AdError(500, "Video failed to play"));
            });
        }

        public static void PurchaseEvent(UnityEngine.Purchasing.Product product)
        {
        }
    }
}

// Stand-in-only switch for tests; the game never touches it.
public static class GuruTraffStandIn
{
    // Ready videos by placement ("" = any placement) and how each ends.
    static readonly List<KeyValuePair<string, AdOutcome>> ready = new List<KeyValuePair<string, AdOutcome>>();

    static GuruTraffStandIn()
    {
        UnityEngine.StandIn.Host.Resetting += Reset;
    }

    public static void MakeVideoReady(string placement = null, AdOutcome outcome = AdOutcome.Completed)
    {
        ready.Add(new KeyValuePair<string, AdOutcome>(placement ?? "", outcome));
    }

    public static void Reset()
    {
        ready.Clear();
    }

    internal static bool IsReady(string placement)
    {
        return ready.Exists(r => r.Key == "" || r.Key == placement);
    }

    internal static AdOutcome Take(string placement)
    {
        int i = ready.FindIndex(r => r.Key == placement);
        if (i < 0) i = ready.FindIndex(r => r.Key == "");
        AdOutcome outcome = ready[i].Value;
        ready.RemoveAt(i);
        return outcome;
    }
}
