/*
 * Abstract base for notification rules held as Node objects. Each subclass's Notify works out its
 * own times and passes the localized title, body and shared source to the game's notification
 * system.
 */
using System;
using Assets.Scripts.Cutscene;
using UnityEngine;
  
namespace Notifications
{
	public abstract class NotificationsItem : Node
	{
		/// <summary>
		/// Working value that subclasses set before scheduling; it is not stored with the asset.
		/// </summary>
		[NonSerialized]
		protected long scheduleTime;

		[SerializeField]
		protected NotificationsSource source;

		public string notificationKey;
		abstract public void Notify ();
		public NotificationsLocalizationPair  title = default(NotificationsLocalizationPair);
		public NotificationsLocalizationPair body = default(NotificationsLocalizationPair);
		public bool isEnabled = true;

		protected NotificationsItem ()
		{ 
		}

		public NotificationsSource Source {
			get {
				return source;
			}
		}
	}
}
