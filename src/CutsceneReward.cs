/*
 * Reward whose amount is a cutscene id, which is resolved once in the constructor through the IAP
 * settings. Receiving the reward starts that cutscene, with or without a completion callback. If
 * no cutscene was found, it does nothing.
 */
using System;
using System.Collections.Generic;

public class CutsceneReward : BaseReward
{
	public CutsceneReward(int cutsceneId) : base(cutsceneId)
	{
		this.reward = MonoSingleton<IapController>.Instance.settings.GetCutsceneReward(this._amount);
	}

	public void ReceiveReward(Action callback)
	{
		if (this.reward != null)
		{
			this.reward.StartCutscene(callback);
		}
	}

	public override void ReceiveReward()
	{
		if (this.reward != null)
		{
			this.reward.StartCutscene();
		}
	}

	public override KeyValuePair<int, string> GetProduct()
	{
		// Reports -1 as the product id together with the cutscene name, or an empty name when none
		// was found.
		return new KeyValuePair<int, string>(-1, (this.reward == null) ? string.Empty : this.reward.name);
	}

	public override KeyValuePair<int, int> GetProductBalance()
	{
		// The balance is -1 for both fields.
		return new KeyValuePair<int, int>(-1, -1);
	}

	public override string GetUIPrefabName()
	{
		if (this.reward != null)
		{
			return this.reward.name;
		}
		return string.Empty;
	}

	public IAPSettings.CutsceneReward reward;
}
