/*
 * Reward that refills hearts through the game controller. It reports the lives product, with the
 * current heart count as the balance.
 */
using System.Collections.Generic;

public class LivesRefillReward : BaseReward
{
	public LivesRefillReward(int amount) : base(amount)
	{
	}

	public override void ReceiveReward()
	{
		MonoSingleton<GameController>.Instance.RefillHearts();
	}

	public override string GetUIPrefabName()
	{
		return "lives_refill";
	}

	public override KeyValuePair<int, string> GetProduct()
	{
		return new KeyValuePair<int, string>(AnalyticsConstants.GS_PRODUCT_LIVES_ID, "Lives");
	}

	public override KeyValuePair<int, int> GetProductBalance()
	{
		int hearts = MonoSingleton<GameController>.Instance.GetHearts();
		return new KeyValuePair<int, int>(AnalyticsConstants.GS_PRODUCT_LIVES_ID, hearts);
	}
}
