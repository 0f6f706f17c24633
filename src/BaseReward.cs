/*
 * Abstract base for rewards that carry one integer amount. A static factory maps a RewardType to a
 * concrete reward, and any type without a case falls back to coins. Subclasses define how the
 * reward is granted, its UI prefab and the product and balance pairs they report. The
 * special-offer prefab name, UI text, extra XML parameters and receivability have overridable
 * defaults.
 */
using System.Collections.Generic;
using System.Xml;

public abstract class BaseReward
{
	public BaseReward()
		: this(0)
	{
	}

	public BaseReward(int amount)
	{
		this._amount = amount;
	}

	public abstract void ReceiveReward();

	public abstract string GetUIPrefabName();

	public int GetAmount()
	{
		return this._amount;
	}

	/// <summary>
	/// The amount passes to the chosen reward unchanged. A RewardType with no case here silently
	/// becomes a CoinsReward with that amount.
	/// </summary>
	public static BaseReward CreateRewardByType(RewardType rewardType, int amount)
	{
		switch (rewardType)
		{
		case RewardType.Coins:
			return new CoinsReward(amount);
		case RewardType.BoosterHammer:
			return new BoosterReward(BoosterType.Hammer, amount);
		case RewardType.BoosterTwoBombs:
			return new BoosterReward(BoosterType.TwoBombs, amount);
		case RewardType.BoosterLightning:
			return new BoosterReward(BoosterType.Lightning, amount);
		case RewardType.BoosterDynamiteAndLightning:
			return new BoosterReward(BoosterType.DynamiteAndLightning, amount);
		case RewardType.LivesRefill:
			return new LivesRefillReward(amount);
		case RewardType.OneLiveRefill:
			return new OneLiveRefillReward(amount);
		case RewardType.RandomCoins:
			return new RandomCoinsReward(amount);
		case RewardType.UnlimitedLives:
			return new UnlimitedLivesReward(amount);
		case RewardType.Cutscene:
			return new CutsceneReward(amount);
		case RewardType.BoosterCrossRocket:
			return new BoosterReward(BoosterType.CrossRocket, amount);
		case RewardType.BoosterGlove:
			return new BoosterReward(BoosterType.Glove, amount);
		default:
			return new CoinsReward(amount);
		}
	}

	public abstract KeyValuePair<int, string> GetProduct();

	public abstract KeyValuePair<int, int> GetProductBalance();

	public virtual string GetUIPrefabNameSpecialOffers()
	{
		return this.GetUIPrefabName();
	}

	public virtual string GetUIText()
	{
		// Amount text appears only above 1. For example, 1 or 0 give an empty string and 5 gives
		// "5".
		return (this._amount > 1) ? this._amount.ToString() : string.Empty;
	}

	/// <summary>
	/// The base implementation reads nothing and reports success.
	/// </summary>
	public virtual bool ReadAdditionalParamsFromXml(XmlReader subtree)
	{
		return true;
	}

	public virtual bool IsReceivableFromDCh()
	{
		return true;
	}

	protected int _amount;
}
