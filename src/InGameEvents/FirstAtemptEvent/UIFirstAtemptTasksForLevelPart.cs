/*
 * Task window part of the first-attempt event that adds a countdown to the chest view. On open it
 * validates the event data, lets the base build the chests, hides the chests for boxes already
 * passed, and then ticks the timer once a second. When the timer reaches zero, the event is ended.
 */
namespace InGameEvents.FirstAtemptEvent
{
	using TMPro;
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using Products;

	public class UIFirstAtemptTasksForLevelPart : UIFirstAtemptPart
	{
		[SerializeField] protected TMP_Text _timerTextElement;
		[SerializeField] protected UIUpdater _timerUpdater;

		public override void OpenWindow()
		{
			// Data is checked before the active test, so a corrected item can still pass or fail
			// it.
			_firstAtemptEventItem.CheckForCorrectData();

			if (!_firstAtemptEventItem.IsActive)
			{
				return;
			}

			base.OpenWindow();

			List<ProductsPackWithLevel> rewards = _firstAtemptEventItem.Reward.ChildPacks;
			for (int i = 0; i < rewards.Count; i++)
			{
				// Boxes with an index below the current box are already claimed and are hidden.
				if (_firstAtemptEventItem.CurrentBox > i)
				{
					_chests[i].gameObject.SetActive(false);
				}
			}

			StartTimer();
		}

		protected virtual void StartTimer()
		{
			// Stopping first keeps reopening from stacking a second one-second update.
			_timerUpdater.StopUpdater();
			_timerUpdater.StartUpdater(UpdateTimerText, 1f);
		}

		protected void UpdateTimerText()
		{
			int secondsLeft = _firstAtemptEventItem.GetSecondsLeft();
			// Negative remaining time shows as zero and still ends the event below.
			secondsLeft = secondsLeft >= 0 ? secondsLeft : 0;

			if (secondsLeft >= 0)
			{
				System.TimeSpan t = new System.TimeSpan(0, 0, secondsLeft);
				var days = t.Days;
				var hours = t.Hours;

				// For example, 90061 seconds is 1 day, 1 hour, so the days format gets (1, 1).
				// Under a day the output is hours and minutes, and under an hour it is minutes and
				// seconds.
				if (days != 0)
				{
					string format = Language.Get("TimerFormat.Days", "Common");
					_timerTextElement.text = string.Format(format, days, hours);
				}
				else if (hours != 0)
				{
					string format = Language.Get("TimerFormat.Hours", "Common");
					_timerTextElement.text = string.Format(format, hours, t.Minutes);
				}
				else
				{
					string format = Language.Get("TimerFormat.Minutes", "Common");
					_timerTextElement.text = string.Format(format, t.Minutes, t.Seconds);
				}

				if (secondsLeft == 0)
				{
					_firstAtemptEventItem.EndEvent();
				}
			}
		}
	}

}
