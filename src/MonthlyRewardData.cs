/// <summary>
/// Save record that holds the Unix time of the last reward launch and the reward progress count.
/// </summary>
public class MonthlyRewardData : EventData.SEvent
{
	public int launchTime;

	public int rewardProgress;
}
