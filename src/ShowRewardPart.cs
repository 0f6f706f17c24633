/*
 * Opens the monthly reward popup with the configured product pack and the days left. After the
 * popup completes, it runs the caller's callback and sends one analytics reward call for each
 * product. GetBonusesLeft counts whole UTC days from today to the end date, and GetRewardDay
 * counts them from the start date to today.
 */
using System;
using Assets.Scripts.Cutscene;

[NodeGroup("MonthlyOffer")]
public class ShowRewardPart : InGameEvents.EventPart
{
	public string rewardWindowId;

	public Products.ProductsPack productPack;

	public override void OnInit()
	{
	}

	public void ShowReward(System.Action callback)
	{
		UIMonthlyRewardPopup uIMonthlyRewardPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIMonthlyRewardPopup>(rewardWindowId);
		// If no window exists for rewardWindowId, nothing is shown and callback is never invoked.
		if (uIMonthlyRewardPopup != null)
		{
			uIMonthlyRewardPopup.GiftsPack = productPack;
			uIMonthlyRewardPopup.Bonusesleft = GetBonusesLeft();
			uIMonthlyRewardPopup.OpenPopup(delegate
			{
				// The callback runs before analytics, so the progress increment made by
				// DailyRunnerPart is already in the logged progress.
				callback?.Invoke();
				for (int i = 0; i < productPack.Products.Count; i++)
				{
					MonoSingleton<AnalyticsController>.Instance.Call(delegate(IMonthlyOffer y)
					{
						y.MonthlyOfferGetReward(new DTOMonthlyOfferGetReward
						{
							reward = productPack.Products[i].Count,
							rewardType = productPack.Products[i].Source.ProductName,
							progress = ((MonthlyRewardEvent.MonthlyRewardItem)base.EventItem).rewardProgress,
							rewardDay = GetRewardDay()
						});
					});
				}
			});
		}
	}

	public int GetBonusesLeft()
	{
		// e.g. an end date on the 31st and today the 28th gives 3; after the end date the result
		// is negative.
		return (DateTimeUtils.UnixTimeToDateTime(base.EventItem.EndDate).Date - DateTime.UtcNow.Date).Days;
	}

	public int GetRewardDay()
	{
		// The start day itself gives 0.
		return (DateTime.UtcNow.Date - DateTimeUtils.UnixTimeToDateTime(base.EventItem.StartDate).Date).Days;
	}
}
