/*
 * Complete-level window part of the line event with a countdown timer. On open it needs an active,
 * available part. It hides the back button, shifts the parent window, shows the current level and
 * starts the timer. It places the progress bar and parrot only once. It hides chests whose level
 * is already passed and disables all chests on a key level. The parrot tween moves the level label
 * to the bar target and sends a chest when it finishes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace LineEvent
{
	public class UIIndependenceDay2019CompleteLevelPart : UILineCompleteLevelPart
	{
		[SerializeField] protected TMP_Text timerTextElement;
		[SerializeField] protected UIUpdater timerUpdater;

		private bool isInit;

		public override void OpenWindow()
		{
			part = m_LineEventItem.GetActivePart();
			// Nothing is shown without an active, available part.
			if (!part || !part.IsActive || !part.IsAvailable) { return; }

			m_Back.gameObject.SetActive(false);
			ParentWindow.windowBase.anchoredPosition += parentWindowOffset;
			// Flags that the parent window base was moved by the offset.
			wasWindowBaseMoved = true;
			levelLabel.text = m_LineEventItem.CurrentLevel.ToString();

			StartTimer();
			base.OpenWindow();

			// The bar is set to the level before the current one, and the label and parrot are
			// placed there once per instance.
			if (!isInit)
			{
				progressBar.SetData(m_LineEventItem.CurrentLevel - 1);
				levelLabel.transform.parent.position = progressBar.TargetPosition;
				parrot.transform.position = new Vector3(parrot.transform.position.x, levelLabelParrotPosition.position.y, parrot.transform.position.z);
				isInit = true;
			}

			rewards = part.Reward.ChildPacks;
			for (int i = 0; i < m_Chests.Count; i++)
			{
				var chest = m_Chests[i];
				// A chest whose reward level is below the current level has already been passed
				// and is hidden.
				if (m_LineEventItem.CurrentLevel > rewards[i].Level)
				{
					chest.gameObject.SetActive(false);
				}
			}

			// On a key level, every chest is made non-interactive.
			if (part.IsOnKeyLevel(out int keyLevel))
			{
				for (int i = 0; i < m_Chests.Count; i++)
				{
					m_Chests[i].Interactable = false;
				}
			}
		}

		protected virtual void StartTimer()
		{
			// Stopping first keeps reopening from stacking a second one-second update.
			timerUpdater.StopUpdater();
			timerUpdater.StartUpdater(UpdateTimerText, 1f);
		}

		protected void UpdateTimerText()
		{
			int secondsLeft = m_LineEventItem.GetSecondsLeft();
			secondsLeft = secondsLeft >= 0 ? secondsLeft : 0;

			if (secondsLeft >= 0)
			{
				System.TimeSpan t = new System.TimeSpan(0, 0, secondsLeft);
				var days = t.Days;
				var hours = t.Hours;

				// Same choice as the other event timers: 3700 seconds has no days but 1 hour, so
				// the hours format gets (1, 1).
				if (days != 0)
				{
					string format = Language.Get("TimerFormat.Days", "Common");
					timerTextElement.text = string.Format(format, days, hours);
				}
				else if (hours != 0)
				{
					string format = Language.Get("TimerFormat.Hours", "Common");
					timerTextElement.text = string.Format(format, hours, t.Minutes);
				}
				else
				{
					string format = Language.Get("TimerFormat.Minutes", "Common");
					timerTextElement.text = string.Format(format, t.Minutes, t.Seconds);
				}

				// At zero the line event is ended.
				if (secondsLeft == 0)
				{
					m_LineEventItem.EndEvent();
				}
			}
		}

		protected override void UpdateParrotPosition()
		{
			// The parrot follows the label on every tween update, and SendChest runs when the move
			// completes.
			tween = lineTweenHelper.Play(levelLabel.transform.parent, levelLabel.transform.parent.position, progressBar.TargetPosition, "MoveParrot");
			tween.OnUpdate(() => { parrot.transform.position = levelLabelParrotPosition.position; });
			tween.OnComplete(SendChest);
		}
	}
}
