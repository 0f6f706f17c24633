/*
 * Reward that passes its amount to UseInfinityLives. It reports the remaining unlimited-lives time
 * as its balance. GetLeftTime treats its argument as seconds and formats it with localized
 * templates as whole hours, or as minutes when under one hour.
 */
using System;
using System.Collections.Generic;

public class UnlimitedLivesReward : BaseReward
{
	public UnlimitedLivesReward(int amount) : base(amount)
	{
	}

	public override void ReceiveReward()
	{
		MonoSingleton<GameController>.Instance.UseInfinityLives(base.GetAmount());
	}

	public override string GetUIPrefabName()
	{
		return "unlimitedlives";
	}

	public static string GetLeftTime(int amount)
	{
		string result = string.Empty;
		// A negative amount returns an empty string.
		if (amount >= 0)
		{
			// TotalHours includes days, so 90000 seconds shows 25 hours.
			TimeSpan timeSpan = new TimeSpan(0, 0, amount);
			int hours = (int)timeSpan.TotalHours;
			// For example, 5400 seconds gives 1 hour with the minutes dropped, 1800 gives 30
			// minutes, and 59 gives 0 minutes.
			if (hours != 0)
			{
				string format = Language.Get("TimerFormat.OnlyHours", "Common");
				result = string.Format(format, hours);
			}
			else
			{
				string format2 = Language.Get("TimerFormat.OnlyMinutes", "Common");
				result = string.Format(format2, timeSpan.Minutes);
			}
		}
		return result;
	}

	public override KeyValuePair<int, string> GetProduct()
	{
		return new KeyValuePair<int, string>(2, "InfinityLives");
	}

	public override KeyValuePair<int, int> GetProductBalance()
	{
		int infinityLivesTimeLeft = MonoSingleton<GameController>.Instance.GetInfinityLivesTimeLeft();
		return new KeyValuePair<int, int>(2, infinityLivesTimeLeft);
	}
}
