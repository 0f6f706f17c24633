/*
 * Grants a set number of one booster type through the game controller and describes it for UI and
 * analytics. The type is fixed at construction and drives every member: prefab names come from its
 * lower-case enum name, and product ids come from a switch. GetProduct and GetProductBalance
 * repeat the same type-to-id mapping, so a new booster type must be added to both switches.
 */
using System;
using System.Collections.Generic;

public class BoosterReward : BaseReward
{
	public BoosterReward(BoosterType boosterType, int amount) : base(amount)
	{
		this._boosterType = boosterType;
	}

	public override void ReceiveReward()
	{
		MonoSingleton<GameController>.Instance.AddBooster(this._boosterType, base._amount);
	}

	public override string GetUIPrefabName()
	{
		// Renaming a BoosterType member changes which prefab is looked up; Hammer gives "hammer".
		return this._boosterType.ToString().ToLower();
	}

	public override string GetUIPrefabNameSpecialOffers()
	{
		// TwoBombs gives "booster_twobombs".
		return "booster_" + this._boosterType.ToString().ToLower();
	}

	public BoosterType GetBoosterType()
	{
		return this._boosterType;
	}

	/// <summary>
	/// Booster types outside the four listed give key 0 and an empty name.
	/// </summary>
	public override KeyValuePair<int, string> GetProduct()
	{
		int key = 0;
		string value = string.Empty;
		switch (this._boosterType)
		{
		case BoosterType.Hammer:
			key = AnalyticsConstants.GS_PRODUCT_BOOSTER_HAMMER_ID;
			value = "BoosterHammer";
			break;
		case BoosterType.TwoBombs:
			key = AnalyticsConstants.GS_PRODUCT_BOOSTER_TWO_BOMBS_ID;
			value = "BoosterTwoBombs";
			break;
		case BoosterType.Lightning:
			key = AnalyticsConstants.GS_PRODUCT_BOOSTER_LIGHTING_ID;
			value = "BoosterLightning";
			break;
		case BoosterType.DynamiteAndLightning:
			key = AnalyticsConstants.GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING_ID;
			value = "BoosterDynamiteAndLightning";
			break;
		}
		return new KeyValuePair<int, string>(key, value);
	}

	public override KeyValuePair<int, int> GetProductBalance()
	{
		int key = 0;
		int value = 0;
		switch (this._boosterType)
		{
		case BoosterType.Hammer:
			key = AnalyticsConstants.GS_PRODUCT_BOOSTER_HAMMER_ID;
			break;
		case BoosterType.TwoBombs:
			key = AnalyticsConstants.GS_PRODUCT_BOOSTER_TWO_BOMBS_ID;
			break;
		case BoosterType.Lightning:
			key = AnalyticsConstants.GS_PRODUCT_BOOSTER_LIGHTING_ID;
			break;
		case BoosterType.DynamiteAndLightning:
			key = AnalyticsConstants.GS_PRODUCT_BOOSTER_DYNAMITE_AND_LIGHTING_ID;
			break;
		}
		// The balance is read for any booster type, even when the key stays 0.
		value = MonoSingleton<GameController>.Instance.GetBoosterCount(this._boosterType);
		return new KeyValuePair<int, int>(key, value);
	}

	/// <summary>
	/// Set only by the constructor; no member changes it afterwards.
	/// </summary>
	private BoosterType _boosterType;
}
