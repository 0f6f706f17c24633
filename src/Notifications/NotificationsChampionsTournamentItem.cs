/*
 * Schedules warnings before the end of the current round of a tournament event's team cup
 * champions part. Each configured TimeToEnd whose round matches the part's current round yields a
 * notification timeToEnd seconds before the part's end time. Each notification uses that entry's
 * own body text.
 */
using System;
using Assets.Scripts.Quests;
using InGameEvents;
using UnityEngine;

namespace Notifications
{
	public class NotificationsChampionsTournamentItem : NotificationsItem
	{
		public string eventItem;
		public TimeToEnd[] timesToEnd;

		public NotificationsChampionsTournamentItem()
		{
		}
		[Serializable]
		public struct TimeToEnd
		{
			public int round;
			public int timeToEnd;
			public NotificationsLocalizationPair body;
		}
		override public void Notify ()
		{
			EventItem item = null;
			MonoSingleton<GameController>.Instance.EventController.TryGetByKey (eventItem, out item);
			if (item)
			{
				TournamentEventItem tournamentEvent = item as TournamentEventItem;
				// Events of other types end here without scheduling anything.
				if (!tournamentEvent) return;
				ChampionsTournamentPart championsPart = tournamentEvent.GetTournamentPartByType (TournamentEventItem.TournamentType._teamCup) as ChampionsTournamentPart;
				for (int i = 0; i < timesToEnd.Length; i++)
				{
					// Several entries for the same round each schedule their own notification.
					if (championsPart.Round == timesToEnd [i].round)
					{
						TimeToEnd timeToEnd = timesToEnd [i];
						int endScheduleTime = championsPart.EndTime - timeToEnd.timeToEnd;
						int currentTime = DateTimeUtils.GetCurrentTime ();
						// Warnings whose time has already passed are skipped; for example, end
						// time 10000 with timeToEnd 3600 gives 6400, which is scheduled only if
						// the current time is before 6400.
						if (currentTime < endScheduleTime)
						{
							MonoSingleton<GameController>.Instance.Notifications.ScheduleLocalNotification (
								endScheduleTime,
								title.GetLocalized (),
								timeToEnd.body.GetLocalized (),
								source
							);
						}
					}
				}
			}
		}
	}
}
