/*
 * Grants a fixed coin amount through the game controller's reward path and reports it to analytics
 * under the gold product id, with the current coin currency as its balance.
 */
using System.Collections.Generic;

public class CoinsReward : BaseReward
{
	public CoinsReward(int amount) : base(amount)
	{
	}

	public override void ReceiveReward()
	{
		MonoSingleton<GameController>.Instance.AddRewardCoins(base._amount);
	}

	public override string GetUIPrefabName()
	{
		// The same prefab name is used for any amount.
		return "coins";
	}

	/// <summary>
	/// Product id 1 with "Coins"; the same pair is used by RandomCoinsReward.
	/// </summary>
	public override KeyValuePair<int, string> GetProduct()
	{
		return new KeyValuePair<int, string>(AnalyticsConstants.GS_PRODUCT_GOLD_ID, "Coins");
	}

	public override KeyValuePair<int, int> GetProductBalance()
	{
		int currency = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins);
		return new KeyValuePair<int, int>(AnalyticsConstants.GS_PRODUCT_GOLD_ID, currency);
	}
}
