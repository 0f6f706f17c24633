/*
 * Shows a chat card for a player's request to join a closed team, and only the team's creator sees
 * it. Setting the origin message caches the teams controller and parses the message text as JSON
 * into userData. If parsing yields null, or the viewer is not the creator, the card is hidden.
 * Accept and deny both call AddTeamMember with the message id and sender id, with true or false,
 * send an analytics event built from the parsed fields, delete the request message and hide the
 * card. Accepting a request into a full team shows a popup and changes nothing.
 */
namespace Teams
{
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Teams.Network;

	/// <summary>
	/// Класс для реализации элемента запроса на вход в закрытую команду.
	/// </summary>
	public class UIChatJoinRequestItem : UIChatMessageItem
	{
		/// <summary>
		/// Имя игрока.
		/// </summary>
		[SerializeField] protected TMP_Text userNameText;

		/// <summary>
		/// Иконка аватара игрока.
		/// </summary>
		[SerializeField] protected Image avatarIcon;

		/// <summary>
		/// Данные о юзере от его сообщения.
		/// </summary>
		[System.NonSerialized] protected JoinedWantsChatUserData userData;

		/// <summary>
		/// Контроллер команд.
		/// </summary>
		[System.NonSerialized] protected TeamsController teamsController;

		/// <inheritdoc/>
		protected override void OnOriginSet()
		{
			base.OnOriginSet();

			// The controller must be cached before UpdateMessage, which reads it for the creator
			// check.
			teamsController = GameController.Instance.TeamsController;
			UpdateMessage();
		}

		/// <inheritdoc/>
		public override void UpdateMessage()
		{
			userData = JsonUtility.FromJson<JoinedWantsChatUserData>(Origin.Text);
			// Hidden cards stay in the chat tab's list, so a later refresh that calls
			// UpdateMessage again can still reach them.
			if (userData == null || !teamsController.IsCreater())
			{
				gameObject.SetActive(false);
				return;
			}

			userNameText.text = userData.n;

			GameController.Instance.GameSettings.avatarsSettings.UpdateAvatar(userData.aid, userData.fb, ref avatarIcon);
		}

		/// <summary>
		/// Колбек смены аватара.
		/// </summary>
		protected virtual void OnFBAvatar(Sprite avatar)
		{
			if (avatar == null)
				return;

			avatarIcon.sprite = avatar;
		}

		/// <summary>
		/// Колбек нажатия кнопки принятия запроса в команду.
		/// </summary>
		public virtual void OnJoinButtonClick()
		{
			TeamsController teamsController = GameController.Instance.TeamsController;
			// With MaxTeamMembers 30, a team of 29 accepts the player, while a team of 30 gets the
			// popup.
			if (teamsController.CurrentTeam.MembersCount < teamsController.MaxTeamMembers)
			{
				teamsController.DeleteChatMessage(Origin.Id);
				teamsController.AddTeamMember(Origin.Id, Origin.UserId.ToString(), true);
				// The lambda reads CurrentTeam when analytics runs it, after AddTeamMember, and
				// takes the depositor, level and trigger values from the userData parsed in the
				// last UpdateMessage.
				AnalyticsController.Instance.Call<ITeamHandler>(x => {
					var dto = new DTOJoinTeam(GameController.Instance.TeamsController.CurrentTeam);
					dto.isClientDepositor = userData.d;
					dto.joinAction = "joined_to_closed";
					dto.levelId = userData.lvl;
					dto.triggeredBy = userData.t;
					x.JoinTeam(dto);
				});
				gameObject.SetActive(false);
			}
			else
			{
				// The localized text gets the member limit through string.Format, and the popup
				// callback does nothing.
				UIServicePopup menuPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIServicePopup>(teamsController.ServiceTeamPopupId);
				menuPopup.OpenPopup(
					(PopupCallbackParameters x) => { },
					string.Format(Language.Get("Teams.MaxMembers", "Journal"),
					teamsController.MaxTeamMembers),
					Language.Get("LostConnectionPopup.OK", "Common"),
					null, null);
			}
		}

		/// <summary>
		/// Колбек нажатия кнопки отклоенения запроса в команду.
		/// </summary>
		public virtual void OnDenyButtonClick()
		{
			// Passing false sends the same message and user id pair as accepting, but as a
			// rejection.
			GameController.Instance.TeamsController.AddTeamMember(Origin.Id, Origin.UserId.ToString(), false);
			AnalyticsController.Instance.Call<ITeamHandler>(x => {
				var dto = new DTOJoinTeam(GameController.Instance.TeamsController.CurrentTeam);
				dto.isClientDepositor = userData.d;
				dto.joinAction = "rejected_to_closed";
				dto.levelId = userData.lvl;
				dto.triggeredBy = userData.t;
				x.JoinTeam(dto);
			});
			// Unlike accepting, this path deletes the message after the member call, and it uses
			// the controller cached in OnOriginSet.
			teamsController.DeleteChatMessage(Origin.Id);
			gameObject.SetActive(false);
		}
	}
}
