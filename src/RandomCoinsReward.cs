/*
 * Grants a random number of coins between bounds read from XML attributes, ignoring the amount
 * passed to the constructor, and reports coins to analytics the same way a fixed coin reward does.
 * ReadAdditionalParamsFromXml must run before ReceiveReward, because both bounds start at 0 and
 * Range(0, 1) always yields 0 coins.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class RandomCoinsReward : BaseReward
{
	public RandomCoinsReward(int amount) : base(amount)
	{
	}

	public override string GetUIPrefabName()
	{
		return string.Empty;
	}

	public override void ReceiveReward()
	{
		// Random.Range with ints excludes the upper bound, hence +1: min 5, max 10 gives 5 to 10
		// inclusive.
		int coins = UnityEngine.Random.Range(this._minCoins, this._maxCoins + 1);
		MonoSingleton<GameController>.Instance.AddRewardCoins(coins);
	}

	public override bool ReadAdditionalParamsFromXml(XmlReader subtree)
	{
		// A missing attribute gives null, which Convert.ToInt32 turns into 0.
		this._minCoins = Convert.ToInt32(subtree.GetAttribute("mincoins"));
		this._maxCoins = Convert.ToInt32(subtree.GetAttribute("maxcoins"));
		return base.ReadAdditionalParamsFromXml(subtree);
	}

	public override KeyValuePair<int, string> GetProduct()
	{
		return new KeyValuePair<int, string>(AnalyticsConstants.GS_PRODUCT_GOLD_ID, "Coins");
	}

	public override KeyValuePair<int, int> GetProductBalance()
	{
		int currency = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins);
		return new KeyValuePair<int, int>(AnalyticsConstants.GS_PRODUCT_GOLD_ID, currency);
	}

	/// <summary>
	/// Both bounds are inclusive when ReceiveReward draws the amount.
	/// </summary>
	private int _minCoins;

	private int _maxCoins;
}
