/*
 * Shows a teammate's request for lives, with a progress bar of help received and a button to give
 * a life. The message text is JSON for ChatRequestLivesData, and UpdateMessage parses it again
 * each time. It fills in the name and avatar, feeds the bar, and uses CanHelp to choose between
 * the ready and already-helped buttons. The card subscribes to the controller's edit event when
 * its origin is set and unsubscribes in OnDestroy, so any edit to this message draws it again.
 * Giving help records the viewer's server id in the data, writes it back into the message text and
 * sends a "giftHelp" edit.
 */
namespace Teams
{
	using Assets.Scripts.Core;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Класс для реализации элемента запроса жизней.
	/// </summary>
	public class UIChatLivesHelpMessageItem : UIChatMessageItem
	{
		/// <summary>
		/// Прогрес бар необходемых жизней.
		/// </summary>
		[SerializeField] protected UIProgressBar progressBar;

		/// <summary>
		/// Текст с именем игрока.
		/// </summary>
		[SerializeField] protected TMP_Text userNameText;

		/// <summary>
		/// Иконка аватара игрока.
		/// </summary>
		[SerializeField] protected Image avatarIcon;

		/// <summary>
		/// Кнопка отправки жизни.
		/// </summary>
		[SerializeField] protected Button helpReadyButton;

		/// <summary>
		/// Кнопка неактивна.
		/// </summary>
		[SerializeField] protected Button helpNotReadyButton;

		/// <summary>
		/// Данные о юзере от его сообщения.
		/// </summary>
		[System.NonSerialized] protected ChatRequestLivesData userData;

		/// <summary>
		/// Контроллер команд.
		/// </summary>
		[System.NonSerialized] protected TeamsController teamsController;

		/// <inheritdoc/>
		protected override void OnOriginSet()
		{
			base.OnOriginSet();
			teamsController = GameController.Instance.TeamsController;
			// This subscription is removed in OnDestroy.
			teamsController.OnEditChatMessage += OnChatMessageEdit;

			UpdateMessage();
		}

		/// <inheritdoc/>
		public override void UpdateMessage()
		{
			userData = JsonUtility.FromJson<ChatRequestLivesData>(Origin.Text);
			if (userData == null)
			{
				gameObject.SetActive(false);
				return;
			}

			userNameText.text = userData.n;
			GameController.Instance.GameSettings.avatarsSettings.UpdateAvatar(userData.aid, userData.fb, ref avatarIcon);
			// The bar gets the number of helps the team needs and the current count th.
			progressBar.SetData(teamsController.TeamHelpsToGetLives, userData.th, userData.th, false, false);

			var canHelp = userData.CanHelp(teamsController.ServerId, teamsController.TeamHelpsToGetLives);
			helpReadyButton.gameObject.SetActive(canHelp);
			helpNotReadyButton.gameObject.SetActive(!canHelp);

			var serverTimer = GameServer.Instance.GetServerTime();
			// The message is removed once enough help has come in, for example th 5 when 5 helps
			// are needed. It is also removed once the cooldown has passed on a reliable server
			// clock: server seconds times 1000 are compared with Origin.Time in milliseconds. For
			// example, with Origin.Time 1,000,000 and a 3600 s cooldown, it is deleted when the
			// server time passes 4,600 s.
			if (teamsController.TeamHelpsToGetLives <= userData.th || (serverTimer.status == GameServerTimerStatus.Reliable && (serverTimer.value * 1000L) > Origin.Time + teamsController.RequestLivesCooldown * 1000L))
				teamsController.DeleteChatMessage(Origin.Id);
		}

		/// <summary>
		/// Колбек отправки жизни.
		/// </summary>
		public void OnHelpButtonClick()
		{
			userData.Help(teamsController.ServerId);
			// ToString gives the same text form that AskLives sends as the message body.
			Origin.Text = userData.ToString();
			teamsController.EditChatMessage(Origin, "giftHelp");
			// The buttons are swapped at once, without waiting for the edit to come back through
			// OnChatMessageEdit.
			helpReadyButton.gameObject.SetActive(false);
			helpNotReadyButton.gameObject.SetActive(true);
			AnalyticsController.Instance.Call<ITeamHandler>(x => {
				var dto = new DTORequestLives(teamsController.CurrentTeam);
				dto.actionId = "help_live";
				// Analytics records the user id of the player who asked for lives.
				dto.memberUserId = Origin.UserId;
				x.RequestLives(dto);
			});
		}

		/// <summary>
		/// Отправить жизнь через FB.
		/// </summary>
		[System.Obsolete("Moved from OnHelpButtonClick to Server side")]
		private void SendLive(int userId)
		{
			// This sends one lives request to userId through MessagesManager. Only on success, and
			// only if analytics exists, it reports a copy of the currency dictionary, depositor
			// status and friend counts.
			SimpleMonoSingleton<MessagesManager>.Instance.SendRequest(
				userId.ToString(),
				MessagesManager.LIVES_PRODUCT_ID,
				false,
				1,
				(bool succes) =>
				{
					if (succes && AnalyticsController.HasInstance)
					{
						var own_currency = StorageController.Instance.Progress.Currency;
						var friendsCount = FacebookActions.GetFacebookFriendsCount();

						DTOFBLives data = new DTOFBLives();
						data.currency = new System.Collections.Generic.Dictionary<int, int>(own_currency);
						data.isDepositor = StorageController.Instance.IAPHistory.IsDepositor();
						data.totalFriendsCount = friendsCount;
						data.selectedFriendsCount = 1;
						AnalyticsController.Instance.Call<ISocialHandler>(x => {
							x.SendLives(data);
						});
					}
				});
		}

		/// <summary>
		/// Колбек неактивной кнопки отправки жизни.
		/// </summary>
		public void OnHelpNotReadyButtonClick()
		{
			var hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>(
				"HintPopup");
			hintPopup.OpenPopup(
				(PopupCallbackParameters popupParams) => {
				}, Language.Get("Teams.Chat.AlreadyHelped", "Journal"), 2f);
		}

		/// <inheritdoc/>
		protected virtual void OnChatMessageEdit(ChatMessageItem item)
		{
			// Only the card whose Origin is the edited item draws itself again.
			if (Origin != item)
				return;
			UpdateMessage();
		}

		/// <inheritdoc/>
		private void OnDestroy()
		{
			// Unsubscribing stops the controller from calling back into a destroyed card.
			teamsController.OnEditChatMessage -= OnChatMessageEdit;
		}
	}
}
