/*
 * Notification window for the first-attempt event that opens only while the event is active and no
 * loss is recorded; CloseWithDelay closes it after the given delay.
 */
using UnityEngine;
using TMPro;

namespace InGameEvents.FirstAtemptEvent
{
    public class UIFirstAtemptNotificationPart : UIEventWindow
    {
        protected FirstAtemptEventItem _firstAtemptEventItem;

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
			if (_firstAtemptEventItem.LosingValue == 1)
			{
				return;
			}

			base.OpenWindow();
        }

        public void CloseWithDelay(float delay)
        {
            InvokeHelper.Invoke(CloseWindow, delay);
        }
    }
}
