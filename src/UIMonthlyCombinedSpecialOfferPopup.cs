/*
 * Shows the offer's remaining time as one unit, whole days, else hours, else minutes, with the
 * localized unit label and the number in separate texts, and closes the window once the offer has
 * expired or its seconds left are negative.
 */
using System;
using TMPro;
using UnityEngine;

public class UIMonthlyCombinedSpecialOfferPopup : UICombinedSpecialOfferPopup
{
	[SerializeField]
	private TMP_Text _timerText;

	[SerializeField]
	private TMP_Text _timeValueText;

	public override void UpdateTimerText()
	{
		int num = _specialOffer.GetSecondsLeft();
		if (_specialOffer.Expired || num < 0)
		{
			CloseWindow();
			return;
		}
		num = ((num >= 0) ? num : 0);
		if (num >= 0)
		{
			// e.g. 90,000 seconds is 1 day 1 hour and shows 1 with the days label; 3,000 seconds
			// shows 50 with the minutes label.
			TimeSpan timeSpan = new TimeSpan(0, 0, num);
			int days = timeSpan.Days;
			int hours = timeSpan.Hours;
			if (days != 0)
			{
				_timerText.text = string.Format(Language.Get("TimerFormat.OnlyDays", "Common"), string.Empty);
				_timeValueText.text = days.ToString();
			}
			else if (hours != 0)
			{
				_timerText.text = string.Format(Language.Get("TimerFormat.OnlyHours", "Common"), string.Empty);
				_timeValueText.text = hours.ToString();
			}
			else
			{
				_timerText.text = string.Format(Language.Get("TimerFormat.OnlyMinutes", "Common"), string.Empty);
				_timeValueText.text = timeSpan.Minutes.ToString();
			}
		}
	}
}
