/*
 * Event asset for the monthly reward offer. It keeps the reward launch time and progress in memory
 * and moves them to and from a MonthlyRewardData record on save and load. The save record is
 * created once and then reused. When StartEvent actually begins the event, it looks up the IAP
 * product by key and sends one analytics reward call for each product in the pack whose source is
 * not an EventSource.
 */
using System;
using System.Collections.Generic;
using Products;
using UnityEngine;

namespace MonthlyRewardEvent
{
	[CreateAssetMenu(menuName = "SpecialEvent/MonthlyRewardItem")]
	public class MonthlyRewardItem : InGameEvents.SpecialEventItem
	{
		/// <summary>
		/// Unix time of the last daily reward; zero means there has been none yet, and
		/// DailyRunnerPart then uses the event start date instead.
		/// </summary>
		[NonSerialized]
		public int launchTime;

		/// <summary>
		/// Number of daily rewards taken, incremented by DailyRunnerPart after each reward popup.
		/// </summary>
		[NonSerialized]
		public int rewardProgress;

		[NonSerialized]
		public MonthlyRewardData saveEventData;

		public string iapProductKey;

		/// <summary>
		/// The purchase is logged to analytics only when this call actually starts the event.
		/// wasStarted records whether it had already started beforehand.
		/// </summary>
		public override void StartEvent()
		{
			bool wasStarted = false;
			if (IsStarted())
			{
				wasStarted = true;
			}
			base.StartEvent();
			// A null key skips analytics; a key with no matching product ends the method.
			if (!wasStarted && iapProductKey != null)
			{
				IAPProduct itemByProductKey = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(iapProductKey);
				if (itemByProductKey == null)
				{
					return;
				}
				List<Product> products = itemByProductKey.ProductsPack.Products;
				for (int i = 0; i < products.Count; i++)
				{
					// Products whose source is an EventSource are left out of analytics.
					if (products[i].Source is EventSource)
					{
						continue;
					}
					MonoSingleton<AnalyticsController>.Instance.Call(delegate(IMonthlyOffer y)
					{
						y.MonthlyOfferGetReward(new DTOMonthlyOfferGetReward
						{
							reward = products[i].Count,
							rewardType = products[i].Source.ProductName,
							progress = rewardProgress,
							rewardDay = GetPart<ShowRewardPart>().GetRewardDay()
						});
					});
				}
			}
		}

		public override EventData.SEvent GetSaveData()
		{
			// Created lazily and cached, so every call returns the same record that Save fills.
			if (saveEventData == null)
			{
				saveEventData = (MonthlyRewardData)CreateNewSaveData();
			}
			return saveEventData;
		}

		protected override EventData.SEvent CreateNewSaveData()
		{
			return new MonthlyRewardData();
		}

		public override void Save(EventData.SEvent sEventData)
		{
			base.Save(sEventData);
			// The cast expects the record type made by CreateNewSaveData; any other SEvent subtype
			// throws InvalidCastException.
			MonthlyRewardData monthlyRewardData = (MonthlyRewardData)sEventData;
			monthlyRewardData.launchTime = launchTime;
			monthlyRewardData.rewardProgress = rewardProgress;
		}

		public override void Load(EventData.SEvent sEventData)
		{
			base.Load(sEventData);
			MonthlyRewardData monthlyRewardData = (MonthlyRewardData)sEventData;
			launchTime = monthlyRewardData.launchTime;
			rewardProgress = monthlyRewardData.rewardProgress;
		}
	}
}
