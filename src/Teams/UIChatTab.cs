namespace Teams
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Класс для предоставления работу с чатом команды.
	/// </summary>
	public class UIChatTab : MonoBehaviour, ITab, IParentHandle
	{
		/// <summary>
		/// Контроллер команд.
		/// </summary>
		protected TeamsController teamsController;

		/// <summary>
		/// Список карточек запросов на вход в закрытую команду.
		/// </summary>
		protected List<UIJoinRequestItem> uiJoinRequests = new List<UIJoinRequestItem>();

		/// <summary>
		/// Список элементов сообщений с идентификаторами.
		/// </summary>
		protected List<UIChatMessageItem> uiMessages = new List<UIChatMessageItem>();

		/// <summary>
		/// Имя игрока.
		/// </summary>
		[SerializeField] protected string id;

		/// <summary>
		/// Задник значка команды.
		/// </summary>
		[SerializeField] protected Image teamBadgeBack;

		/// <summary>
		/// Иконка значка команды.
		/// </summary>
		[SerializeField] protected Image teamBadgeIcon;

		/// <summary>
		/// Название команды.
		/// </summary>
		[SerializeField] protected TMP_Text teamNameText;

		/// <summary>
		/// Поле ввода сообщения без поля ввода.
		/// </summary>
		[SerializeField]  protected TMP_InputField userMessageWithoutInput;

		/// <summary>
		/// Поле ввода сообщения c полем ввода.
		/// </summary>
		[SerializeField]  protected TMP_InputField userMessageWithInput;

		/// <summary>
		/// Кнопка запрос жизней активна.
		/// </summary>
		[SerializeField]  protected Button askLivesButton;

		/// <summary>
		/// Кнопка запрос жизней неактивна.
		/// </summary>
		[SerializeField]  protected Button notReadyAskLivesButton;

		/// <summary>
		/// Текст с таймером до возможности запросить жизни.
		/// </summary>
		[SerializeField]  protected TMP_Text notReadyAskLivesText;

		/// <summary>
		/// Апдейтер кнопки запроса жизни.
		/// </summary>
		[SerializeField]  protected UIUpdater notReadyUpdater;

		/// <summary>
		/// Карточка запроса на вход в закрытую команду.
		/// </summary>
		[SerializeField] protected UIJoinRequestItem uiJoinRequestTemplate;

		/// <summary>
		/// Рут для сообщений.
		/// </summary>
		[SerializeField]  protected RectTransform uiMessagesRoot;

		/// <summary>
		/// Скролл с сообщениями.
		/// </summary>
		[SerializeField] protected ScrollRect uiMessagesScroll;

		/// <summary>
		/// Блок ожидания.
		/// </summary>
		[SerializeField] protected GameObject waitBlock;

		/// <summary>
		/// Блок Чата.
		/// </summary>
		[SerializeField] protected GameObject chat;

		/// <summary>
		/// Смещение чата.
		/// </summary>
		[SerializeField] protected float chatBottomWithInput;

		/// <summary>
		/// Смещение чата.
		/// </summary>
		[SerializeField] protected float chatBottomWithoutInput;

		/// <summary>
		/// поле ввода сообщения.
		/// </summary>
		[System.NonSerialized]  protected TMP_InputField userMessageInput;

		/// <summary>Кулдаун на запрос жизней</summary>
		[System.NonSerialized] protected int requestLivesCooldown;

		/// <summary>Идентификатор</summary>
		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>Список карточек запросов на вход в закрытую команду</summary>
		public List<UIJoinRequestItem> UIJoinRequests
		{
			get { return uiJoinRequests; }
		}

		/// <summary>Список элементов сообщений</summary>
		public List<UIChatMessageItem> UIMessages
		{
			get { return uiMessages; }
		}

		/// <summary>Кулдаун на запрос жизней изменился</summary>
		public event System.Action<int, int> OnRequestLivesCooldownChanged;

		/// <summary>Кулдаун на запрос жизней</summary>
		public int RequestLivesCooldown
		{
			get { return requestLivesCooldown; }
			set
			{
				// A value of 0 raises the event even when unchanged, so a countdown that hits zero
				// still refreshes the buttons.
				if (requestLivesCooldown != value || value == 0)
				{
					int oldValue = requestLivesCooldown;
					requestLivesCooldown = value;
					EventHelper.SafeCall(OnRequestLivesCooldownChanged, oldValue, requestLivesCooldown);
				}
			}
		}

		/// <summary>Предыдущее сообщение с запросом жизней</summary>
		public int PrevRequestLivesMessageId { get; set; }

		/// <summary>Вкладка доступна</summary>
		public bool IsAvailable
		{
			get { return true; }
		}

		/// <summary>Вкладка открыта</summary>
		public bool IsOpened { get; set; }

		/// <summary>Родительская группа вкладок</summary>
		public TabGroup ParentGroup { get; set; }

		/// \copydoc T_template::InitTab()
		public void InitTab()
		{

			teamsController = MonoSingleton<GameController>.Instance.TeamsController;

			// Handlers are never unsubscribed in this class, so InitTab is expected to run once
			// per tab instance.
			teamsController.OnLeaveTeam += OnLeaveTeam;
			teamsController.OnChatMessagesReady += OnChatMessagesReady;
			teamsController.OnSendChatMessage += OnChatMessageSend;
			teamsController.OnCheckNewChatMessages += OnCheckChatMessages;
			OnRequestLivesCooldownChanged += OnChangeRequestLivesCooldown;
			teamsController.OnDeleteChatMessage += OnChatMessageDelete;

			ShowWaitBlock(true);
			// Builds the list from messages already cached in the controller, without waiting for
			// a fetch.
			OnChatMessagesReady(teamsController.ChatMessages);
			ActiveChatInput();
		}

		//Вызывается при нажатии на вкладку из списка вкладок
		/// \copydoc T_template::OpenTab()
		public void OpenTab()
		{
			gameObject.SetActive(true);
			MyTeamItem currentTeam = teamsController.CurrentTeam;
			teamNameText.text = currentTeam.Name;
			int badgeIcon = TeamsController.getBadgeIcon(currentTeam.Badge);
			int badgeBack = TeamsController.getBadgeBack(currentTeam.Badge);
			teamBadgeIcon.sprite = teamsController.BadgeIcons.array[badgeIcon];
			teamBadgeBack.sprite = teamsController.BadgeBacks.array[badgeBack];

			// The cooldown is re-read on every open because the countdown updater is stopped on
			// close.
			RequestLivesCooldown = teamsController.TimeToRequestLives;
			ClearRemoveStates();
			// Deferred to end of frame so the layout has been rebuilt before the scroll position
			// is set.
			StartCoroutine(ScrollToBottom());
			MonoSingleton<GameController>.Instance.InitBadFordFilter();
		}

		/// \copydoc T_template::CloseTab()
		public void CloseTab()
		{
			gameObject.SetActive(false);
			if (notReadyAskLivesButton.gameObject.activeSelf)
				notReadyUpdater.StopUpdater();
		}

		/// \copydoc T_template::UpdateTab()
		public void UpdateTab() { }

		/// <summary>
		/// Обновить КД.
		/// </summary>
		public void UpdateRequestLivesCooldown()
		{
			RequestLivesCooldown = teamsController.TimeToRequestLives;
		}

		/// <summary>
		/// Колбек смены КД.
		/// </summary>
		public void OnChangeRequestLivesCooldown(int prevValue, int newValue)
		{
			notReadyAskLivesText.text = DateTimeUtils.GetFormattedString("{0:D2}:{1:D2}:{2:D2}", newValue);
			// A positive value means the cooldown is still running; zero or a negative value
			// unlocks the request button.
			notReadyAskLivesButton.gameObject.SetActive(newValue > 0);
			askLivesButton.gameObject.SetActive(newValue <= 0);
			askLivesButton.interactable = newValue <= 0;

			// Starts the once-per-second poll only when not already running, so repeated events do
			// not stack updaters.
			if (notReadyAskLivesButton.gameObject.activeSelf && !notReadyUpdater.enabled)
				notReadyUpdater.StartUpdater(UpdateRequestLivesCooldown, 1f);

			if (newValue <= 0)
				notReadyUpdater.StopUpdater();
		}

		/// <summary>
		/// Колбек нажатия на кнопку чата.
		/// </summary>
		public virtual void OnChatButtonClick()
		{
			userMessageInput.text = string.Empty;
			userMessageInput.gameObject.SetActive(!userMessageInput.gameObject.activeSelf);
		}

		/// <summary>
		/// Колбек нажатия на кнопку отправки сообщения в чате.
		/// </summary>
		public virtual void OnSendChatMessageButtonClick()
		{
			// Checks run in order: empty text, connection, then censorship; each shows its own
			// hint and stops the send.
			if (String.IsNullOrEmpty(userMessageInput.text))
			{
				var hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>(
				"HintPopup");
				hintPopup.OpenPopup(
					(PopupCallbackParameters popupParams) => {
					}, Language.Get("Teams.Chat.EmptyMessage", "Journal"), 2f);
				return;
			}
			else if (!IsServerConnected())
			{
				teamsController.NoInterenConnection();
				return;
			}
			else
			{
				bool badWord = Censored.BadWordController.HasBadWord(userMessageInput.text);
				if (badWord)
				{
					var hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>(
				"HintPopup");
					hintPopup.OpenPopup(
						(PopupCallbackParameters popupParams) => {
						}, Language.Get("Teams.Chat.BadWord", "Journal"), 2f);
					// Text with a bad word is cleared as well as rejected, so it cannot be resent
					// unchanged.
					userMessageInput.text = string.Empty;
					return;
				}

				teamsController.SendChatMessage("message", userMessageInput.text);
				userMessageInput.text = String.Empty;
			}
		}

		public bool IsServerConnected()
		{
			return GameServer.Instance.CheckReachability()
				&& GameServer.Instance.IsOnline();
		}

		/// <summary>
		/// Колбек клика на кнопку запроса жизней.
		/// </summary>
		public virtual void OnAskLivesButtonClick()
		{
			// Disabled at once to prevent double requests; the cooldown handler re-enables it
			// later.
			askLivesButton.interactable = false;
			// Each player keeps at most one lives request in chat; the older one is deleted before
			// the new one is sent.
			var existingLifesRequest = teamsController.ChatMessages.Find(x => x.Subject == "request_lives" && x.UserId.ToString() == teamsController.ServerId);
			if (existingLifesRequest != null)
			{
				PrevRequestLivesMessageId = existingLifesRequest.Id;
				teamsController.DeleteChatMessage(existingLifesRequest.Id);
			}
			AskLives();
		}

		/// <summary>
		/// Колбек клика на кнопку ожидания КД запроса жизни.
		/// </summary>
		public virtual void OnNotReadyLivesButtonClick()
		{
			var hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>(
				"HintPopup");
			hintPopup.OpenPopup(
				(PopupCallbackParameters popupParams) => {
				}, Language.Get("Teams.Chat.NotReadyAskLife", "Journal"), 2f);
		}

		/// <summary>
		/// Запросить жизни.
		/// </summary>
		protected virtual void AskLives()
		{
			var serverTimer = GameServer.Instance.GetServerTime();
			// A reliable server time is required because LastLivesRequestTime is set from it and
			// drives the cooldown.
			if (serverTimer.status == GameServerTimerStatus.Reliable)
			{
				var myMemberData = teamsController.CurrentTeam.MemberItems.Find(x => x.Id.ToString() == teamsController.ServerId);
				var chatRequestLivesData = new ChatRequestLivesData()
				{
					n = myMemberData.Name,
					fb = myMemberData.Fb,
					th = 0,
					aid = myMemberData.Aid
				};

				teamsController.SendChatMessage("request_lives", chatRequestLivesData.ToString());
				// Subscribed after sending, so OnAskLivesSend handles the result of this send and
				// then unsubscribes itself.
				teamsController.OnSendChatMessage += OnAskLivesSend;
				teamsController.LastLivesRequestTime = serverTimer.value;

				AnalyticsController.Instance.Call<ITeamHandler>(x => {
					var dto = new DTORequestLives(teamsController.CurrentTeam);
					dto.actionId = "request_lives";
					dto.memberUserId = 0;
					x.RequestLives(dto);
				});
			}
			else
			{
				teamsController.NoInterenConnection();
			}
		}

		/// <summary>
		/// Колбек запроса жизней.
		/// </summary>
		private void OnAskLivesSend(bool result)
		{
			teamsController.OnSendChatMessage -= OnAskLivesSend;
			if (!result)
				teamsController.LastLivesRequestTime = -1;
		}

		/// <summary>
		/// Колбек проверки новых сообщений.
		/// </summary>
		protected virtual void OnCheckChatMessages(bool newMessages)
		{
			if (newMessages)
				teamsController.GetChatMessages();
		}

		private bool IsForceScrollToBottom;

		/// <summary>
		/// Колбек отправки сообщения.
		/// </summary>
		protected virtual void OnChatMessageSend(bool result)
		{
			if (result)
			{
				IsForceScrollToBottom = true;
				teamsController.GetChatMessages();
			}
		}

		/// <summary>
		/// Колбек удаления сообщения.
		/// </summary>
		protected virtual void OnChatMessageDelete(int messageId)
		{
			// Views are looked up by message id; an unknown id is ignored.
			int index = uiMessages.FindIndex(x => x.Origin.Id == messageId);
			if (index != -1)
			{
				Destroy(uiMessages[index].gameObject);
				uiMessages.RemoveAt(index);
			}
		}

		/// <summary>
		/// Колбек выхода из команды.
		/// </summary>
		public void OnLeaveTeam()
		{
			foreach (UIChatMessageItem uiMessage in uiMessages)
			{
				Destroy(uiMessage.gameObject);
			}
			uiMessages.Clear();
		}

		/// <summary>
		/// Колбек успешного получения сообщений чата.
		/// </summary>
		protected virtual void OnChatMessagesReady(List<ChatMessageItem> messages)
		{
			if (teamsController.CurrentTeam == null)
				return;

			ShowWaitBlock(false);
			// First removes views whose message is absent from the new list, so deletions on the
			// server disappear locally.
			List<UIChatMessageItem> oldUIMessages = uiMessages.FindAll(x => messages.Find(y => y.Id == x.Origin.Id) == null);
			for (int uiMessagesIndex = 0; uiMessagesIndex < oldUIMessages.Count; uiMessagesIndex++)
			{
				UIChatMessageItem oldUIMessage = oldUIMessages[uiMessagesIndex];
				uiMessages.Remove(oldUIMessage);
				Destroy(oldUIMessage.gameObject);
			}

			for (int messageIndex = 0; messageIndex < messages.Count; messageIndex++)
			{
				ChatMessageItem message = messages[messageIndex];

				UIChatMessageItem uiMessage = uiMessages.Find(x => x.Origin.Id == message.Id);
				// Existing views keep their position and only get the new text, which preserves
				// scroll and sibling order.
				if (uiMessage)
				{
					uiMessage.Origin.Text = message.Text;
					uiMessage.UpdateMessage();
					continue;
				}

				if (message.Subject == "joined_wants")
				{
					// Walking backwards from the end keeps RemoveAt from shifting indices still to
					// be visited; only the first join request of each user remains.
					for (int moreRequestsIndex = messages.Count - 1; moreRequestsIndex > messageIndex; moreRequestsIndex--)
					{
						if (message.UserId == messages[moreRequestsIndex].UserId && messages[moreRequestsIndex].Subject == "joined_wants")
						{
							teamsController.DeleteChatMessage(messages[moreRequestsIndex].Id);
							messages.RemoveAt(moreRequestsIndex);
						}
					}
				}

				UIChatMessageContainer.UIChatMessageData uiChatMessage = teamsController.UIChatMessageContainer.Items.Find(x => x.subject == message.Subject);
				if (uiChatMessage == null) continue;
				// Stays at the bottom only when already scrolled fully down or after the player's
				// own send.
				IsForceScrollToBottom = IsForceScrollToBottom || uiMessagesScroll.verticalNormalizedPosition == 0;
				// ServerId is a string, so the numeric UserId is compared through ToString.
				UIChatMessageItem uiMessagePrefab = message.UserId.ToString() == teamsController.ServerId ? uiChatMessage.ownPrefab : uiChatMessage.otherPrefab;
				uiMessage = InstantiateExtension.InstantiateClone<UIChatMessageItem>(this, uiMessagePrefab, uiMessagesRoot, Sibling.SetAsLastSibling);

				uiMessage.Origin = message;
				uiMessage.parentHandle = this;
				uiMessages.Add(uiMessage);

				// A coroutine cannot start on an inactive object, so the flag stays set until the
				// tab is visible.
				if (IsForceScrollToBottom && gameObject.activeInHierarchy)
				{
					IsForceScrollToBottom = false;
					StartCoroutine(ScrollToBottom());
				}
			}

			// Runs once per tab lifetime: lives requests the viewer can still help with move to
			// the bottom, then join requests for the creator below them.
			if (isFirstOpenSort && uiMessages.Count > 0)
			{
				isFirstOpenSort = false;
				for (int uiMessageIndex = 0; uiMessageIndex < uiMessages.Count; uiMessageIndex++)
				{
					if (uiMessages[uiMessageIndex].Origin.Subject == "request_lives")
					{
						var chatRequestLivesData = JsonUtility.FromJson<ChatRequestLivesData>(uiMessages[uiMessageIndex].Origin.Text);
						if (chatRequestLivesData.CanHelp(teamsController.ServerId, teamsController.TeamHelpsToGetLives))
						{
							uiMessages[uiMessageIndex].transform.SetAsLastSibling();
						}
					}
				}
				for (int uiMessageIndex = 0; uiMessageIndex < uiMessages.Count; uiMessageIndex++)
				{
					if (uiMessages[uiMessageIndex].Origin.Subject == "joined_wants" && teamsController.IsCreater())
					{
						uiMessages[uiMessageIndex].transform.SetAsLastSibling();
					}
				}
			}

			// Refreshed after every fetch so the ask lives buttons match the controller cooldown.
			RequestLivesCooldown = teamsController.TimeToRequestLives;
		}

		/// <summary>
		/// Опустить скроллинг чата.
		/// </summary>
		private IEnumerator ScrollToBottom()
		{
			yield return new WaitForEndOfFrame();
			uiMessagesScroll.verticalNormalizedPosition = 0;
		}

		/// <inheritdoc/>
		public void OnChildClick()
		{
			ClearRemoveStates();
		}

		private bool isFirstOpenSort = true;

		/// <summary>
		/// Удалить стейт с удалениемм у сообщений.
		/// </summary>
		private void ClearRemoveStates()
		{
			foreach (UIChatMessageItem item in uiMessages)
			{
				if (item.removeState != null)
				{
					item.removeState.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Активировать блок ожидания.
		/// </summary>
		protected virtual void ShowWaitBlock(bool state)
		{
			if (waitBlock != null)
			{
				waitBlock.SetActive(state);
			}
		}

		/// <summary>
		/// Убрать активное поле ввода чата.
		/// </summary>
		protected virtual void ActiveChatInput() {
			// Always picks the layout without the input field; userMessageInput must be set here
			// before any send handler runs.
			userMessageInput = userMessageWithoutInput;
			userMessageWithInput.gameObject.SetActive(false);
			userMessageWithoutInput.gameObject.SetActive(true);
			var chatRectTransform = chat.GetComponent<RectTransform>();
			chatRectTransform.offsetMin = new Vector2(chatRectTransform.offsetMin.x, chatBottomWithoutInput);
		}
	}
}
