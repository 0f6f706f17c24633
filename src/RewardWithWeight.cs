/// <summary>
/// Pairs a reward with an integer weight.
/// </summary>
public class RewardWithWeight
{
	public BaseReward reward;

	public int weight;
}
