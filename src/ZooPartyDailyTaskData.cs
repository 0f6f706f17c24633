
/*
 * Save record holding the days started, the next gift index, and each runtime task's id, progress,
 * end date and rewarded flag.
 */
using System;
using System.Collections.Generic;

public class ZooPartyDailyTaskData : EventData.SEvent
{
    [Serializable]
    public class SDailyTask
    {
        public string id;
        public int progress;
        public int endDate;
        public bool rewarded;
    }

    public int daysStarted = 0;
    public int currentGift = 0;
    public List<SDailyTask> tasks = new List<SDailyTask>();
}
