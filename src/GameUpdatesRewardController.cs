/*
 * Grants an in-game event once after the app is updated. It compares the highest bundle version
 * stored in the player's progress with the version configured on this asset. When the stored value
 * is lower, it starts a timed event through the GameController's event controller.
 */
using Network.InGameEvents;
using UnityEngine;

[CreateAssetMenu(fileName = "GameUpdatesReward", menuName = "Settings/GameUpdatesReward Controller")]
public class GameUpdatesRewardController : ScriptableObject
{
    public bool enabled;
    public string eventId;
    public long eventDuration;
    public int applicationBundleVersion;

    public void Check()
    {
        int maxBundleVersion = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.MaxBundleVersion;
        if (maxBundleVersion == 0)
        {
            //Probably Fresh Install, don't notify...
            MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.MaxBundleVersion = applicationBundleVersion;
        }
        else if (enabled && maxBundleVersion < applicationBundleVersion)
        {
            StartEvent();
            // Records the bundle version from GeneralSettings, not applicationBundleVersion, so
            // the next check compares against that value.
            MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.MaxBundleVersion = ResourceManager.GetGeneralSettings().bundleVersion;
        }
    }

    /// <summary>
    /// Start and end use GetCurrentTime scaled by 1000, so eventDuration must use the same unit as
    /// GetCurrentTime. Example: now 1000 and duration 3600 give start 1,000,000 and end 4,600,000.
    /// </summary>
    public void StartEvent()
    {
        Network.InGameEvents.EventData data = new Network.InGameEvents.EventData();
        data.id = eventId;
        data.start = DateTimeUtils.GetCurrentTime() * 1000;
        data.end = (DateTimeUtils.GetCurrentTime() + eventDuration) * 1000;
        MonoSingleton<GameController>.Instance.EventController.AddEvent(data);

        InGameEvents.EventItem eventData = MonoSingleton<GameController>.Instance.EventController.GetByKey(eventId);
        MonoSingleton<GameController>.Instance.EventController.UpdateEvents();
    }
}
