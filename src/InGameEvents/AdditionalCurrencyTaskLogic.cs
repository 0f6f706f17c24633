/*
 * Event part that adds a fixed amount of one soft currency to level rewards before conversion, for
 * as long as the event is still active.
 */
using System;
using System.Collections.Generic;
using Match3Level;
using UnityEngine;

namespace InGameEvents
{
	public class AdditionalCurrencyTaskLogic : CoreTaskLogicEventPart
	{
		public override void OnInit()
		{
		}

		public override void SendRewardsBeforeConvert(List<LevelReward> rewards)
		{
			if (!this.IsActive() || this.Count <= 0)
			{
				base.SendRewardsBeforeConvert(rewards);
				return;
			}
			// Merges into an existing reward of the same currency, so Coins 50 with count 10
			// becomes 60; otherwise a new entry is appended.
			LevelReward levelReward = rewards.Find((LevelReward x) => x.type == this.currencyType);
			if (levelReward == null)
			{
				levelReward = new LevelReward();
				levelReward.type = this.currencyType;
				levelReward.count = this.Count;
				rewards.Add(levelReward);
			}
			else
			{
				levelReward.count += this.Count;
			}
			base.SendRewardsBeforeConvert(rewards);
		}

		public override bool IsActive()
		{
			// Becomes inactive once any part implementing IAdditionalCurrencyTaskLogic reports
			// completion; with no such parts it stays active.
			List<IAdditionalCurrencyTaskLogic> parts = this.EventItem.GetParts<IAdditionalCurrencyTaskLogic>();
			foreach (IAdditionalCurrencyTaskLogic additionalCurrencyTaskLogic in parts)
			{
				if (additionalCurrencyTaskLogic.IsCompleted())
				{
					return false;
				}
			}
			return true;
		}

		public virtual int Count
		{
			get
			{
				return this.count;
			}
		}

		public SoftCurrencyType currencyType = SoftCurrencyType.Coins;

		public int count = 10;
	}
}
