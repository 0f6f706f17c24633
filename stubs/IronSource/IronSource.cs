// Stand-in for the ironSource Unity SDK (IronSource.Agent, IronSourceEvents, IronSourceError,
// IronSourcePlacement). No rewarded video is ever available (no fill) unless a test makes one ready
// with the stand-in-only IronSourceStandIn.MakeRewardedVideoReady; showing it then reports, on the
// next frame, through the SDK's static events: rewarded (completed), nothing (skipped) or show failed.
// Showing with nothing ready reports a show failure, as the SDK does.
using System;
using SdkStandIn;

public class IronSource
{
    static readonly IronSource agent = new IronSource();

    public static IronSource Agent => agent;

    internal string appKey;
    internal string userId;

    public void init(string appKey)
    {
        this.appKey = appKey;
    }

    public void setUserId(string userId)
    {
        this.userId = userId;
    }

    // Checks the SDK setup and logs the result; there are no adapters here to check.
    public void validateIntegration()
    {
        UnityEngine.Debug.Log("IronSource stand-in: integration validated, no ad networks present");
    }

    public string getAdvertiserId()
    {
        return string.Empty;
    }

    public bool isRewardedVideoAvailable()
    {
        return appKey != null && IronSourceStandIn.ReadyVideos > 0;
    }

    public void showRewardedVideo()
    {
        showRewardedVideo("DefaultRewardedVideo");
    }

    public void showRewardedVideo(string placementName)
    {
        if (!isRewardedVideoAvailable())
        {
            SdkCallbacks.NextFrame(() => IronSourceEvents.RaiseShowFailed(new IronSourceError(509, "Show Fail - No ads to show")));
            return;
        }
        AdOutcome outcome = IronSourceStandIn.Take();
        SdkCallbacks.NextFrame(() =>
        {
            if (outcome == AdOutcome.Completed) IronSourceEvents.RaiseRewarded(new IronSourcePlacement(placementName, "Reward", 1));
            else if (outcome == AdOutcome.Failed) IronSourceEvents.RaiseShowFailed(new IronSourceError(520, "Show Fail - Internal error"));
        });
    }
}

public class IronSourceEvents : UnityEngine.MonoBehaviour
{
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    // The first listener may come before any test touches IronSourceStandIn.
    static IronSourceEvents()
    {
        UnityEngine.StandIn.Host.Resetting += Clear;
    }

    internal static void RaiseRewarded(IronSourcePlacement placement)
    {
        if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement);
    }

    internal static void RaiseShowFailed(IronSourceError error)
    {
        if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(error);
    }

    // A new run is a new process: no listeners yet.
    internal static void Clear()
    {
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
    }
}

public class IronSourceError
{
    readonly int code;
    readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int getErrorCode() { return code; }

    public string getDescription() { return description; }

    public override string ToString() { return code + " : " + description; }
}

public class IronSourcePlacement
{
    readonly string placementName;
    readonly string rewardName;
    readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public string getPlacementName() { return placementName; }

    public string getRewardName() { return rewardName; }

    public int getRewardAmount() { return rewardAmount; }
}

// Stand-in-only switch for tests; the game never touches it.
public static class IronSourceStandIn
{
    internal static int readyVideos;
    internal static AdOutcome outcome = AdOutcome.Completed;

    static IronSourceStandIn()
    {
        UnityEngine.StandIn.Host.Resetting += Reset;
    }

    // Makes one rewarded video available; showing it ends as `outcome` says.
    public static void MakeRewardedVideoReady(AdOutcome outcome = AdOutcome.Completed)
    {
        readyVideos++;
        IronSourceStandIn.outcome = outcome;
    }

    internal static int ReadyVideos => readyVideos;

    internal static AdOutcome Take()
    {
        readyVideos--;
        return outcome;
    }

    // Back to no fill; a new run starts with the SDK not initialised and nobody listening.
    public static void Reset()
    {
        readyVideos = 0;
        outcome = AdOutcome.Completed;
        IronSource.Agent.appKey = null;
        IronSourceEvents.Clear();
    }
}
