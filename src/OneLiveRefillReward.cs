/*
 * Adds hearts equal to the reward amount and reports them to analytics as the lives product, with
 * the current heart count as the balance.
 */
using System.Collections.Generic;

public class OneLiveRefillReward : BaseReward
{
	public OneLiveRefillReward(int amount) : base(amount)
	{
	}

	public override string GetUIPrefabName()
	{
		// The same prefab name is used for any amount.
		return "oneliverefill";
	}

	/// <summary>
	/// Adds the configured amount of hearts, unlike LivesRefillReward.
	/// </summary>
	public override void ReceiveReward()
	{
		MonoSingleton<GameController>.Instance.AddHearts(this.GetAmount());
	}

	public override KeyValuePair<int, string> GetProduct()
	{
		return new KeyValuePair<int, string>(AnalyticsConstants.GS_PRODUCT_LIVES_ID, "Lives");
	}

	public override KeyValuePair<int, int> GetProductBalance()
	{
		return new KeyValuePair<int, int>(AnalyticsConstants.GS_PRODUCT_LIVES_ID, MonoSingleton<GameController>.Instance.GetHearts());
	}
}
