/*
 * Declares a special event record and three smaller event records built on
 * AnalyticsBaseParameters. The main record uses -1 as the unset value for its int fields and fills
 * the level and major bundle version in its constructor. The show-up and open records copy the
 * event id and seconds left from an event item.
 */
using System;
using System.Collections.Generic;

public class DTOSpecialEvent
{
    public string TaskId;
    public string TaskActionId;
    public DateTime LevelVerDate;
    public int BundleVer;
    public string ABEventGroup;
    public struct SReward
    {
        public string id;
        public int amount;
    }

    /// <summary>
    /// The constructor overwrites this with the current level, so -1 remains only in the other int
    /// fields until the caller sets them.
    /// </summary>
    public int LevelId = -1;
    public int LevelsTillNextReward = -1;
    public int TypeId = -1;
    public int LevelVer = -1;

    public List<SReward> rewards = new List<SReward>();
    public int PandaBalanceLevel = -1;

    public DTOSpecialEvent()
    {
        LevelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
        BundleVer = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
    }
}
public class DTOSpecialEventShowUp : AnalyticsBaseParameters
{
    public string eventName;
    public int isAuto;
    public int timeToEnd;

    /// <summary>
    /// isAuto is not set here and stays 0 until the caller sets it.
    /// </summary>
    public DTOSpecialEventShowUp(InGameEvents.EventItem eventItem)
    {
        eventName = eventItem.id;
        timeToEnd = eventItem.GetSecondsLeft();
    }
}

public class DTOSpecialEventOpen : AnalyticsBaseParameters
{
    public string eventName;
    public int isAuto;
    public int timeToEnd;
    public int eventLevelId;

    /// <summary>
    /// isAuto and eventLevelId stay 0 unless the caller sets them.
    /// </summary>
    public DTOSpecialEventOpen(InGameEvents.EventItem specialEventItem)
    {
        this.eventName = specialEventItem.id;
        this.timeToEnd = specialEventItem.GetSecondsLeft();
    }
}

public class DTOSpecialEventProgress : AnalyticsBaseParameters
{
    public string customizationName;
    public int currencySpent;
    public int progress;
    public int eventLevelId;
}
