/*
 * Data objects for Zoo Party task start and task end analytics, extending AnalyticsBaseParameters
 * with task fields that callers fill.
 */
using InGameEvents;

namespace ZooParty
{
    public class DTOZooPartyTaskStart : AnalyticsBaseParameters
    {
        public string taskId;
        public int taskDay;
        public int amount;
    }

    public class DTOZooPartyTaskEnd : AnalyticsBaseParameters
    {
        public string taskId;
        public int taskDay;
        public int completed;
        public int amount;
        public int amountCollected;
    }
}
