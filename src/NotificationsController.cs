/*
 * Schedules the game's local notifications through an INotificationSystem. Only when push is
 * enabled, the constructor creates the system, registers for notifications and cancels any pending
 * ones. ScheduleAllLocalNotifications then queues heart, daily bonus, missing-player and business
 * reminders. If push was disabled at construction the system stays null, and every scheduling call
 * is silently skipped.
 */
using Business;
using Assets.Scripts.Quests;
using UnityEngine;

public class NotificationsController
{
	private INotificationSystem _notificationSystem;

	public NotificationsController()
	{
		if (GameController.PushEnabled)
		{
			_notificationSystem = GetNotificationSystem();
            if (_notificationSystem != null)
            {
                _notificationSystem.RegisterForNotifications();

                // Cancels anything still pending, so only what is scheduled afterwards remains
                // queued.
                _notificationSystem.CancelAllLocalNotifications();
            }
		}
	}

	public void ScheduleAllLocalNotifications()
	{
		if (GameController.PushEnabled)
		{
			ScheduleHeartsRecoveryNotifications();
			// Each daily bonus setting enables its own reminder kind independently, so both or
			// neither may run.
			if (DailyBonusController.Instance.Settings.oldDailyBonus)
			{
				ScheduleMissingForNDaysNotifications();
			}
			if (DailyBonusController.Instance.Settings.newDailyBonus)
			{
				ScheduleDailyBonusNotifications();
			}
			ScheduleBussinesNotifications();
		}
	}

	public void ScheduleLocalNotification(LocalNotification localNotification)
	{
        if (_notificationSystem != null)
        {
            _notificationSystem.ScheduleLocalNotification(localNotification);
        }
	}

	public void CancelAllLocalNotifications()
	{
        if (_notificationSystem != null)
        {
            _notificationSystem.CancelAllLocalNotifications();
        }
	}

	private INotificationSystem GetNotificationSystem()
    {
        // Always returns the Android implementation, whatever the platform.
        return new AndroidNotificationSystem();
    }

	private void ScheduleHeartsRecoveryNotifications()
	{
		int nextHeartTime;
		// Schedules only while a heart is pending, and uses nextHeartTime as the scheduled time
		// exactly as given.
		if (GameController.Instance.IsWaitingForNextHeart(out nextHeartTime))
		{
			LocalNotification notification = new LocalNotification();
			notification.notificationTitle = Language.Get("HeartsRecovered.Title", "Notifications");
			notification.notificationText = Language.Get("HeartsRecovered.Text", "Notifications");
			notification.scheduledTime = nextHeartTime;
			ScheduleLocalNotification(notification);
		}
	}

	private void ScheduleBuildingsNotifications()
	{
		Day currentDay = GetCurrentDay();
		// Schedules one notification per quest still in the Building state with time remaining,
		// set for the quest's end time.
		foreach (Quest repairQuest in currentDay.Quests.Values)
		{
			if (repairQuest.Status != Quest.State.Building)
			{
				continue;
			}

			int remainingTime = repairQuest.GetRemainingTime();
			if (remainingTime <= 0)
			{
				continue;
			}

			LocalNotification notification = new LocalNotification();
			notification.notificationTitle = Language.Get("BuildingRepaired.Title", "Notifications");
			notification.notificationText = Language.Get("BuildingRepaired.Text", "Notifications");
			notification.scheduledTime = repairQuest.GetEndTime();
			ScheduleLocalNotification(notification);
		}
	}

	private void ScheduleMissingForNDaysNotifications()
	{
		// Schedules one notification per configured reward day, each counted from now.
		int[] rewardDays = ResourceManager.GetGameSettings().rewardDays;
		foreach (var t in rewardDays)
		{
			ScheduleMissingForNDaysNotification(t);
		}
	}

	private void ScheduleDailyBonusNotifications()
	{
		DailyBonusController controller = DailyBonusController.Instance;
		int day = controller.day;
		int lastTime = controller.lastTime;
		int currentTime = DateTimeUtils.GetCurrentTime();
		// The fixed reminder time is lastTime converted to local time plus offsetFixed. The second
		// reminder is simply now plus offset24.
		int offsetFixedTime = DateTimeUtils.UnixTimeToLocalTime(lastTime) + controller.Settings.offsetFixed;
		int offsetTime24 = currentTime + controller.Settings.offset24;
		LocalNotification notification;

		// The fixed reminder needs a positive offsetFixed, at least one bonus day reached and a
		// time still ahead. The day number selects the text key, so day 2 reads
		// DailyBonus2Day12.Title.
		if (controller.Settings.offsetFixed > 0 && day > 0 && currentTime < offsetFixedTime)
		{
			notification = new LocalNotification();
			notification.notificationTitle = Language.Get(string.Format("DailyBonus{0}Day12.Title", day), "Notifications");
			notification.notificationText = Language.Get(string.Format("DailyBonus{0}Day12.Text", day), "Notifications");
			notification.scheduledTime = offsetFixedTime;
			ScheduleLocalNotification(notification);
		}
		// Needs a positive offset24 and a time more than minOffsetDifference after the fixed time.
		// For example, a fixed time of 1000 and a gap of 3600 require offsetTime24 above 4600.
		// This test applies even when no fixed reminder was scheduled.
		if (controller.Settings.offset24 > 0 && offsetTime24 > (offsetFixedTime + controller.Settings.minOffsetDifference))
		{
			notification = new LocalNotification();
			notification.notificationTitle = Language.Get(string.Format("DailyBonus{0}Day24.Title", day), "Notifications");
			notification.notificationText = Language.Get(string.Format("DailyBonus{0}Day24.Text", day), "Notifications");
			notification.scheduledTime = offsetTime24;
			ScheduleLocalNotification(notification);
		}
	}

	private void ScheduleBussinesNotifications()
	{
        if (GameController.Instance.BuildManager.items == null)
        {
            return;
        }

		foreach (BusinessItem businessItem in GameController.Instance.BuildManager.items)
        {
        	// Only timed businesses get reminders; daily ones are skipped.
        	if (businessItem is TimedBusinessItem)
        	{
        		ScheduleBusinessNotification((TimedBusinessItem) businessItem);
            }
        }
	}
	
	private void ScheduleBusinessNotification(TimedBusinessItem item)
    {
        // Skips businesses that are not built or are already ready, since neither has a future
        // moment to announce.
        if (item.state != BusinessItem.State.Built)
        {
            return;
        }

        if (item.Ready())
        {
            return;
        }
		
		int time = item.GetLeftTime();
		
        LocalNotification notification = new LocalNotification();
        notification.notificationTitle = Language.Get(string.Format("Business{0}.Title", item.name), "Notifications");
        notification.notificationText = Language.Get(string.Format("Business{0}.Text", item.name), "Notifications");
        // Treats GetLeftTime as seconds from now. The text keys embed item.name between Business
        // and .Title or .Text.
        notification.scheduledTime = DateTimeUtils.GetCurrentTime() + time;
        ScheduleLocalNotification(notification); 
    }

	private void ScheduleMissingForNDaysNotification(int rewardDay)
	{
		// Converts days to seconds, so 3 days gives 3 * 86400 = 259200.
		int time = rewardDay * 24 * 60 * 60; // in seconds
		LocalNotification notification = new LocalNotification();
		notification.notificationTitle = Language.Get(string.Format("MissingFor{0}Days.Title", rewardDay), "Notifications");
		notification.notificationText = Language.Get(string.Format("MissingFor{0}Days.Text", rewardDay), "Notifications");
		notification.scheduledTime = DateTimeUtils.GetCurrentTime() + time;
		ScheduleLocalNotification(notification);
	}

	private void ScheduleTestNotification()
	{
		// Fixed at 20 seconds from now, with literal text instead of localized keys.
		const int time = 20;
		LocalNotification notification = new LocalNotification();
		notification.notificationTitle = "Test title";
		notification.notificationText = "Test text";
		notification.scheduledTime = DateTimeUtils.GetCurrentTime() + time;
		ScheduleLocalNotification(notification);
	}

	private Day GetCurrentDay()
	{
		// Follows the quest system's current chapter to its current day, whose quests
		// ScheduleBuildingsNotifications scans.
		QuestSystem questSystem = QuestSystem.Instance;
		Chapter currentChapter = questSystem.GetCurrentChapter();
		return currentChapter.GetCurrentDay();
	}
}
