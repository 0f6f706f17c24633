/*
 * Shows the lose-level window for the first-attempt event, with a countdown to the event's end and
 * two localized lines. One line states the first-attempt bonus and is shown only when the player
 * has no current losing streak; the other shows the current box's points and threshold. The window
 * does not open while the event is inactive.
 */
using TMPro;
using UnityEngine;

namespace InGameEvents.FirstAtemptEvent
{
    public class UIFirstAtemptLoseLevelPart : UIEventWindow
    {
        protected FirstAtemptEventItem _firstAtemptEventItem;

        [SerializeField]
        protected TMP_Text _timerTextElement;
        [SerializeField]
        protected UIUpdater _timerUpdater;

        [SerializeField]
        protected TMP_Text _firstLosingText;
        [SerializeField]
        protected TMP_Text _losingTest;

        [SerializeField]
        protected string _keyFirstLosingText;
        [SerializeField]
        protected string _keyLosingText;

        public override void Init(InGameEvents.CompositeEventItem item)
        {
            base.Init(item);
            _firstAtemptEventItem = (FirstAtemptEventItem)Item;
        }

        public override void OpenWindow()
        {
			if (!_firstAtemptEventItem.IsActive)
			{
				return;
			}

			base.OpenWindow();
			// StartTimer runs each time the window opens, stopping the previous updater before
			// restarting it.
			StartTimer();
            SetLocalizedText();
        }


        protected void SetLocalizedText()
        {
            // The item must carry a FirstAtemptMatch3Logic part, whose firstAtemptBonus fills the
            // first line.
            _firstLosingText.text = string.Format(Language.Get(_keyFirstLosingText, "Events"), _firstAtemptEventItem.GetPart<FirstAtemptMatch3Logic>().firstAtemptBonus);
            // For example, count 4 and threshold 10 fill the text's placeholders with 4 and 10.
            _losingTest.text = string.Format(Language.Get(_keyLosingText, "Events"), _firstAtemptEventItem.CurrentCount, _firstAtemptEventItem.GetCurrentCountByBox());
            _firstLosingText.gameObject.SetActive(MonoSingleton<GameController>.Instance.GetLosingStreakValue() == 0);
        }

        protected virtual void StartTimer()
        {
            _timerUpdater.StopUpdater();
            _timerUpdater.StartUpdater(UpdateTimerText);
        }

        /// <summary>
        /// Works like the complete-level window's timer: negative time shows as zero, the largest
        /// non-zero unit chooses among the days, hours and minutes formats, and reaching zero ends
        /// the event.
        /// </summary>
        protected void UpdateTimerText()
        {
            int secondsLeft = _firstAtemptEventItem.GetSecondsLeft();
            secondsLeft = secondsLeft >= 0 ? secondsLeft : 0;
            if (secondsLeft >= 0)
            {
                System.TimeSpan span = new System.TimeSpan(0, 0, secondsLeft);
                int days = span.Days;
                int hours = span.Hours;
                if (days != 0)
                {
                    string format = Language.Get("TimerFormat.Days", "Common");
                    _timerTextElement.text = string.Format(format, days, hours);
                }
                else if (hours != 0)
                {
                    string format = Language.Get("TimerFormat.Hours", "Common");
                    _timerTextElement.text = string.Format(format, hours, span.Minutes);
                }
                else
                {
                    string format = Language.Get("TimerFormat.Minutes", "Common");
                    _timerTextElement.text = string.Format(format, span.Minutes, span.Seconds);
                }

                if (secondsLeft == 0)
                {
                    _firstAtemptEventItem.EndEvent();
                }
            }
        }
    }
}
