/// <summary>
/// Adds reward amount, type, progress and day fields to AnalyticsBaseParameters, all set by the
/// caller.
/// </summary>
public class DTOMonthlyOfferGetReward : AnalyticsBaseParameters
{
    public int reward;
    public string rewardType;
    public int progress;
    public int rewardDay;
}
