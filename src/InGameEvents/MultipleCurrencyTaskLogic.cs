/*
 * Event part that multiplies one currency's reward after conversion: 60 coins with coefficient 2
 * become 120. If that currency is absent, nothing changes.
 */
using System.Collections.Generic;
using Match3Level;

namespace InGameEvents
{
	public class MultipleCurrencyTaskLogic : CoreTaskLogicEventPart
	{
		public override void OnInit()
		{
		}

		public override void SendRewardsAfterConvert(List<LevelReward> rewards)
		{
			base.SendRewardsAfterConvert(rewards);
			LevelReward levelReward = rewards.Find((LevelReward x) => x.type == this.currencyType);
			if (levelReward != null)
			{
				levelReward.count *= this.coefficient;
			}
		}

		public SoftCurrencyType currencyType = SoftCurrencyType.Coins;

		public int coefficient = 2;
	}
}
