/*
 * Shows a plain text chat message with the sender's name, avatar, text and time as HH:MM. The
 * sender is looked up among the current team's members by Origin.UserId. If the sender is not a
 * member, the item is hidden.
 */
namespace Teams
{
	using System;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Класс для реализации элемента сообщения.
	/// </summary>
	public class UIChatTextMessageItem : UIChatMessageItem
	{
		/// <summary>
		/// Имя игрока.
		/// </summary>
		[SerializeField] protected TMP_Text playerNameText;

		/// <summary>
		/// Время отправки сообщения.
		/// </summary>
		[SerializeField] protected TMP_Text timeText;

		/// <summary>
		/// Текст сообщения.
		/// </summary>
		[SerializeField] protected TMP_Text messageText;

		/// <summary>
		/// Иконка аватара игрока.
		/// </summary>
		[SerializeField] protected Image avatarIcon;

		/// <inheritdoc/>
		protected override void OnOriginSet()
		{
			base.OnOriginSet();

			var teamsController = GameController.Instance.TeamsController;
			var teamMemberItem = teamsController.CurrentTeam.MemberItems.Find(x => x.Id == Origin.UserId);
			if (teamMemberItem == null) {
				gameObject.SetActive(false);
				return;
			}
			// The item is activated again explicitly, since an earlier origin without a member may
			// have hidden it.
			gameObject.SetActive(true);

			playerNameText.text = teamMemberItem.Name;
			GameController.Instance.GameSettings.avatarsSettings.UpdateAvatar(teamMemberItem.Aid, teamMemberItem.Fb, ref avatarIcon);
			// With rich text off, any markup tags a player types appear as plain characters.
			messageText.richText = false;
			messageText.text = Origin.Text;

			// Origin.Time is in milliseconds and is divided down to Unix seconds. D2 pads both
			// parts, so 9 hours and 5 minutes show as "09:05".
			System.DateTime messageDateTime = DateTimeUtils.UnixTimeToDateTime((int)(Origin.Time / 1000));
			timeText.text = string.Format("{0:D2}:{1:D2}", messageDateTime.Hour, messageDateTime.Minute);
		}
	}
}
