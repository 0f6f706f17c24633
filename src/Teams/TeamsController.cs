/*
 * Keeps the client-side state of the player's team (current team, member list, join requests, chat
 * messages) and sends every team action through a TeamsGameServer wrapper. Init must run first: it
 * creates that wrapper, loads the player's team (and its chat when a team exists), handles an
 * invite deep link and starts repeating timers for chat polling and team refresh. Public action
 * methods send a request and hand the reply to a protected virtual On* handler. Each handler turns
 * response data into item objects, updates currentTeam or chatMessages, writes local storage and
 * analytics where needed, and raises the matching event for UI listeners. Badge ids pack an icon
 * and a back into one integer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;
using Teams.Network;
using UnityEngine.Events;
using Facebook.Unity;

namespace Teams
{
	[CreateAssetMenu(menuName = "Scriptable Objects/Teams/TeamsController")]
	public class TeamsController : ScriptableObject
	{
		public const string GLOBAL_RANK = "*globalRank*";
		public const string RECOMMENDED_RANK = "*recommend*";
		[SerializeField]
		protected bool isDisable;
		[SerializeField]
		protected bool logEnabled;
		/// <summary>
		/// Null while no team is loaded. OnGetMyTeam sets it, and OnTeamLeft and
		/// OnGetMyTeamAfterKick clear it.
		/// </summary>
		[NonSerialized]
		protected MyTeamItem currentTeam;
		[NonSerialized]
		protected List<TeamItem> teams = new List<TeamItem>();
		[SerializeField]
		protected int maxTeamMembers = 25;
		[NonSerialized]
		protected List<ChatMessageItem> chatMessages = new List<ChatMessageItem>();
		[SerializeField]
		protected float chatRefreshTime = 15f;
		[SerializeField]
		protected float myTeamRefreshTime = 60f;
		[SerializeField]
		protected int teamHelpsToGetLives = 5;
		[SerializeField]
		protected int teamHelpsLivesCount = 1;
		[SerializeField]
		protected int maxTeamNameLength = 12;
		/// <summary>
		/// Team ids recorded through AddSentRequests. Both accessors treat a null list as empty,
		/// and AddSentRequests recreates it.
		/// </summary>
		[NonSerialized]
		private List<int> alreadySentRequests = new List<int>();
		[SerializeField]
		protected Price createTeamPrice;
		public AssetBundleSO badgeBacksObject;
		public AssetBundleSO badgeIconsObject;
		public AssetBundleSO uiChatMessageObject;
		[NonSerialized]
		protected UIChatMessageContainer uiChatMessageContainer;
		[NonSerialized]
		protected SpriteArraySO badgeIcons;
		[NonSerialized]
		protected SpriteArraySO badgeBacks;
		/// <summary>
		/// Taken from the last successful chat fetch and passed to CheckChatNewMessages as the
		/// reference time.
		/// </summary>
		[NonSerialized]
		protected long lastChatMessageTime;
		/// <summary>
		/// The CheckForMyTeam timer sets this every myTeamRefreshTime seconds, and OnGetMyTeam
		/// resets it. RefreshMyTeam does nothing while it is false, which limits how often the team
		/// is reloaded.
		/// </summary>
		[NonSerialized]
		protected bool canRefreshTeam;
		[SerializeField]
		protected int requestLivesCooldown;
		[SerializeField]
		protected AssetBundleGameObject MainTeamBtnPrefab;
		[SerializeField]
		protected AssetBundleSprite badgeNoTeamBack;
		/// <summary>
		/// Restored in Init from stored teamData.rt. TimeToRequestLives compares it with server
		/// time.
		/// </summary>
		[NonSerialized]
		protected int lastLivesRequestTime;
		[Header("Popups")]
		[SerializeField]
		protected string badgeIconSelectionPopupId;
		[SerializeField]
		protected string badgeBackSelectionPopupId;
		[SerializeField]
		protected string serviceTeamPopupId;
		[SerializeField]
		protected string teamItemInfoPopupId;
		[NonSerialized]
		protected List<ConditionNode> runtimeConditions;
		/// <summary>
		/// Id of the 1-second repeating CheckForMyTeam call started after a successful join
		/// request. A positive value makes OnGetMyTeam stop that call once a team arrives.
		/// </summary>
		[NonSerialized]
		protected int FastCheckMyTeamInvokeId;
		/// <summary>
		/// Conditions authored in the asset. The ConditionList getter works on clones, so these
		/// entries are never updated at runtime.
		/// </summary>
		[SerializeField]
		public List<ConditionNode> conditionList = new List<ConditionNode>();

		private static string INVITE_IMAGE_ID = "iteam";
		private static string INVITE_TITLE_ID = "sh1t";
		private static string INVITE_DESCRIPTION_ID = "sh1d";

		/// <summary>
		/// Badge ids hold back * 100 + icon. Example: badge 307 gives icon 307 % 100 = 7 and back
		/// 307 / 100 = 3. Icons must stay in 0..99 to round-trip.
		/// </summary>
		public static int getBadgeIcon(int badgeId)
		{
			return badgeId % 100;
		}

		public static int getBadgeBack(int badgeId)
		{
			return badgeId / 100;
		}

		/// <summary>
		/// Keeps the icon and swaps the back. Example: setBackToBadge(5, 307) takes icon 7 and
		/// returns 5 * 100 + 7 = 507.
		/// </summary>
		public static int setBackToBadge(int back, int badgeId)
		{
			int icon = getBadgeIcon(badgeId);
			return getBadge(icon, back);
		}

		/// <summary>
		/// Keeps the back and swaps the icon. Example: setIconToBadge(12, 307) keeps back 3 and
		/// returns 312.
		/// </summary>
		public static int setIconToBadge(int icon, int badgeId)
		{
			int back = getBadgeBack(badgeId);
			return getBadge(icon, back);
		}

		public static int getBadge(int icon, int back)
		{
			return back * 100 + icon;
		}

		public bool IsDisable
		{
			get
			{
				return this.isDisable;
			}
		}

		public TeamsGameServer Server { get; set; }

		public string ServerId { get; set; }

		public MyTeamItem CurrentTeam
		{
			get
			{
				return this.currentTeam;
			}
		}

		public int MaxTeamMembers
		{
			get
			{
				return this.maxTeamMembers;
			}
		}

		public List<ChatMessageItem> ChatMessages
		{
			get
			{
				return this.chatMessages;
			}
		}

		public event Action<MyTeamItem> OnMyTeamReady;

		public event Action<TeamItem, List<TeamMemberItem>> OnTeamMembersReady;

		public event Action OnCreateTeam;

		public event Action OnUpdateTeam;

		public event Action OnJoinTeam;

		public event Action<int> OnRequestTeam;

		public event Action OnLeaveTeam;

		public event Action<TeamMemberItem> OnKickTeamMember;

		public event Action<int> OnAddTeamMember;

		public event Action<bool> OnSendChatMessage;

		public event Action<ChatMessageItem> OnEditChatMessage;

		public event Action<int> OnDeleteChatMessage;

		public event Action<List<ChatMessageItem>> OnChatMessagesReady;

		public event Action<bool> OnCheckNewChatMessages;

		public Price CreateTeamPrice
		{
			get
			{
				return this.createTeamPrice;
			}
		}

		/// <summary>
		/// Loaded lazily from the asset bundle on first access and cached. A failed cast leaves it
		/// null, so the load is tried again on the next access.
		/// </summary>
		public UIChatMessageContainer UIChatMessageContainer
		{
			get
			{
				if (this.uiChatMessageContainer == null)
				{
					this.uiChatMessageContainer = (this.uiChatMessageObject.GetSource() as UIChatMessageContainer);
				}
				return this.uiChatMessageContainer;
			}
		}

		public SpriteArraySO BadgeIcons
		{
			get
			{
				if (this.badgeIcons == null)
				{
					this.badgeIcons = (this.badgeIconsObject.GetSource() as SpriteArraySO);
				}
				return this.badgeIcons;
			}
		}

		public SpriteArraySO BadgeBacks
		{
			get
			{
				if (this.badgeBacks == null)
				{
					this.badgeBacks = (this.badgeBacksObject.GetSource() as SpriteArraySO);
				}
				return this.badgeBacks;
			}
		}

		public long LastChatMessageTime
		{
			get
			{
				return this.lastChatMessageTime;
			}
		}

		public float ChatRefreshTime
		{
			get
			{
				return this.chatRefreshTime;
			}
		}

		public bool CanRefreshTeam
		{
			get
			{
				return this.canRefreshTeam;
			}
		}

		public float MyTeamRefreshTime
		{
			get
			{
				return this.myTeamRefreshTime;
			}
		}

		public int TeamHelpsToGetLives
		{
			get
			{
				return this.teamHelpsToGetLives;
			}
		}

		public int TeamHelpsLivesCount
		{
			get
			{
				return this.teamHelpsLivesCount;
			}
		}

		public int MaxTeamNameLength
		{
			get
			{
				return this.maxTeamNameLength;
			}
		}

		public int RequestLivesCooldown
		{
			get
			{
				return requestLivesCooldown;
			}
		}

		public Sprite BadgeNoTeamBack
		{
			get
			{
				return badgeNoTeamBack.GetSource();
			}
		}

		/// <summary>
		/// Time left before lives can be requested again, in server-time units. Example: last
		/// request 1000, cooldown 300, server time 1200 gives 1000 + 300 - 1200 = 100. Zero or less
		/// means the cooldown is over.
		/// </summary>
		public int TimeToRequestLives
		{
			get
			{
				return LastLivesRequestTime + RequestLivesCooldown - GameServer.Instance.GetServerTime().value;
			}
		}

		public int LastLivesRequestTime
		{
			get
			{
				return lastLivesRequestTime;
			}
			set
			{
				lastLivesRequestTime = value;
			}
		}

		/// <summary>
		/// Adds each id at most once, so repeated calls with the same team id keep one entry.
		/// </summary>
		public void AddSentRequests(int id)
		{
			if (alreadySentRequests == null)
			{
				alreadySentRequests = new List<int>();
			}

			if (!IsRequestSent(id))
			{
				alreadySentRequests.Add(id);
			}
		}

		public bool IsRequestSent(int id)
		{
			if (alreadySentRequests == null)
			{
				return false;
			}

			return alreadySentRequests.Contains(id);
		}

		public string BadgeIconSelectionPopupId
		{
			get
			{
				return badgeIconSelectionPopupId;
			}
		}

		public string BadgeBackSelectionPopupId
		{
			get
			{
				return badgeBackSelectionPopupId;
			}
		}

		public string ServiceTeamPopupId
		{
			get
			{
				return serviceTeamPopupId;
			}
		}

		public string TeamItemInfoPopupId
		{
			get
			{
				return teamItemInfoPopupId;
			}
		}

		/// <summary>
		/// Built once from clones of conditionList. Later Update calls then change runtime copies,
		/// not the serialized asset entries. The cache lasts as long as this object.
		/// </summary>
		public List<ConditionNode> ConditionList
		{
			get
			{
				if (runtimeConditions == null)
				{
					runtimeConditions = new List<ConditionNode>();
					for (int i = 0; i < conditionList.Count; i++)
					{
						ConditionNode node = (ConditionNode)conditionList[i].Clone();
						runtimeConditions.Add(node);
					}
				}

				return runtimeConditions;
			}
		}

		/// <summary>
		/// When the asset is disabled, nothing is set up and Server stays null. Server must be
		/// assigned before GetMyTeam and TryConnectByDeepLink, because both send requests through
		/// it.
		/// </summary>
		public virtual void Init(string serverId, IServer server)
		{
			if (isDisable)
			{
				return;
			}

			this.Server = new TeamsGameServer(this.logEnabled, server);
			this.ServerId = serverId;
			Server.GetMyTeam(OnGetMyTeamWithChat);
			TryConnectByDeepLink();
			// Guards against a second pair of repeating timers if Init runs again. Server and
			// ServerId are still replaced on each call.
			if (!_checkForNewMessagesInited)
			{
				InvokeHelper.Invoke(new Action(CheckForNewMessages), ChatRefreshTime, true);
				InvokeHelper.Invoke(new Action(CheckForMyTeam), MyTeamRefreshTime, true);
				_checkForNewMessagesInited = true;
			}

			LastLivesRequestTime = MonoSingleton<StorageController>.Instance.data.progressData.teamData.rt;
			AddButtonToGameUI();
		}

		protected GameObject gameuiButton;
		private bool _checkForNewMessagesInited;

		/// <summary>
		/// When the availability conditions fail now, this subscribes to scene loads and retries on
		/// each one. OnSceneChanged unsubscribes after it creates the button.
		/// </summary>
		private void AddButtonToGameUI()
		{
			if (IsAvailable())
			{
				CreateIcon();
			}
			else
			{
				GameController.OnSceneLoaded += OnSceneChanged;
			}
		}

		/// <summary>
		/// Destroys any earlier button first, so repeated calls leave a single instance. If no
		/// placement has the LeftBottom anchor, no button is made.
		/// </summary>
		protected void CreateIcon()
		{
			if (gameuiButton != null)
			{
				UnityEngine.Object.Destroy(gameuiButton);
				gameuiButton = null;
			}

			UIGameWindow gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
			var placements = gameWindow.eventNotificationController.placements;
			var anchor = placements.Find(x => x.anchor == NotificationAnchor.LeftBottom);
			if (anchor)
			{
				GameObject newIcon = UnityEngine.Object.Instantiate(MainTeamBtnPrefab.GetSource(), anchor.root);
				// Places the button first among the anchor's children.
				newIcon.transform.SetAsFirstSibling();
				gameuiButton = newIcon;
			}
		}

		protected void OnSceneChanged(string name)
		{
			if (IsAvailable())
			{
				CreateIcon();
				GameController.OnSceneLoaded -= OnSceneChanged;
			}
		}

		/// <summary>
		/// Acts only on a link whose "tp" is "0" and whose "f" holds a positive team id, and only
		/// for players above Match3 level 35. InviteByShare builds links in this form. The player
		/// gets a popup, and accepting it calls JoinTeam.
		/// </summary>
		public void TryConnectByDeepLink()
		{
			var team = DeepLinkUtils.GetParamFromLink("f");
			var pType = DeepLinkUtils.GetParamFromLink("tp");
			if (string.IsNullOrEmpty(team))
			{
				return;
			}
			if (pType != "0")
			{
				return;
			}
			if (MonoSingleton<StorageController>.Instance.data.progressData.Match3Level <= 35)
			{
				return;
			}
			try
			{
				// int.Parse throws on non-numeric text. The catch below logs that case and the
				// method returns without a popup.
				int teamId = int.Parse(team);
				if (teamId <= 0)
				{
					return;
				}
				// Uses the "id:<n>" query form to look up one team by id. OnTeamRequested uses the
				// same form.
				Server.FindTeam(new FindTeamData { teamName = string.Format("id:{0}", teamId) }, delegate (TeamsResponse res)
				{
					if (res.data != null && res.data.Length > 0)
					{
						TeamResponseData serverTeam = res.data[0];
						TeamItem foundTeam = new TeamItem
						{
							Id = serverTeam.tid,
							Name = serverTeam.name,
							Description = serverTeam.d,
							MinLevel = serverTeam.ml,
							Badge = serverTeam.aid,
							Type = (serverTeam.tt == 0) ? TeamType.Opened : TeamType.Closed,
							TeamCreaterId = serverTeam.ce,
							Language = serverTeam.lg,
							MembersCount = serverTeam.mc,
							Rating = serverTeam.pw
						};
						// Set on a static field so the later join analytics in
						// OnGetMyTeamAfterJoin report this trigger.
						DTOJoinTeam.triggeredByAction = "invited_by_friend";
						var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamInviteServicePopup>("TeamInviteServicePopup");
						popup.OpenPopup(popupParams =>
						{
							if (popupParams.CallbackType == PopupCallbackType.Accepted)
							{
								JoinTeam(teamId);
							}
						}, foundTeam);
					}
				});
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
			}
		}

		/// <summary>
		/// Updates every node before reading its state. An empty condition list counts as
		/// available.
		/// </summary>
		public bool IsAvailable()
		{
			for (int i = 0; i < ConditionList.Count; i++)
			{
				var node = ConditionList[i];
				node.Update();
			}

			// проверяем условия
			return ConditionList.Count <= 0 || ConditionList.TrueForAll(x => x.GetState());
		}

		/// <summary>
		/// Compares the creator id as a string with ServerId. Returns false while no team is
		/// loaded.
		/// </summary>
		public bool IsCreater()
		{
			return currentTeam != null && currentTeam.TeamCreaterId.ToString() == ServerId;
		}

		/// <summary>
		/// While the refresh flag is false, no request is sent and the callback is not invoked.
		/// </summary>
		public void RefreshMyTeam(Action callback)
		{
			if (CanRefreshTeam)
			{
				Action<MyTeamResponse> act = delegate (MyTeamResponse response)
				{
					this.OnGetMyTeam(response);
					EventHelper.SafeCall(callback);
				};
				Server.GetMyTeam(act);
			}
		}

		public void FindTeams(string teamName = "", Action<List<TeamItem>> callback = null)
		{
			Server.FindTeam(new FindTeamData
			{
				teamName = teamName
			}, delegate (TeamsResponse x)
			{
				this.OnGetTeams(x, callback);
			});
		}

		/// <summary>
		/// A successful reply leads through OnTeamCreated to a fresh GetMyTeam.
		/// OnGetMyTeamAfterCreate then loads chat, raises OnCreateTeam and logs analytics.
		/// </summary>
		public void CreateTeam(string name, string description, int badgeId, TeamType teamType, int minLevel)
		{
			this.Server.CreateTeam(new CreateTeamData
			{
				name = name,
				d = description,
				aid = badgeId,
				tt = (int)teamType,
				ml = minLevel
			}, new Action<BaseServerResponse>(this.OnTeamCreated));
		}

		/// <summary>
		/// The local team is patched with these captured arguments only after the server answers
		/// Ok.
		/// </summary>
		public void UpdateTeam(string name, string description, int badgeId, TeamType teamType, int minLevel)
		{
			this.Server.UpdateTeam(new UpdateTeamData
			{
				name = name,
				d = description,
				aid = badgeId,
				tt = (int)teamType,
				ml = minLevel
			}, delegate (BaseServerResponse response)
			{
				this.OnTeamUpdated(name, description, badgeId, teamType, minLevel, response);
			});
		}

		/// <summary>
		/// Joining sends the same server call as RequestTeam. Here the handler reloads the team at
		/// once.
		/// </summary>
		public void JoinTeam(int teamId)
		{
			this.Server.JoinTeam(new TeamRequestData
			{
				teamId = teamId
			}, new Action<TeamJoinResponse>(this.OnTeamJoined));
		}

		/// <summary>
		/// Same server call as JoinTeam. OnTeamRequested treats data == 1 as a request now waiting
		/// for approval.
		/// </summary>
		public void RequestTeam(int teamId)
		{
			this.Server.JoinTeam(new TeamRequestData
			{
				teamId = teamId
			}, delegate (TeamJoinResponse response)
			{
				this.OnTeamRequested(teamId, response);
			});
		}

		/// <summary>
		/// messageId is passed to OnAddTeamMember listeners. The optional callback runs after the
		/// handler, whatever the status.
		/// </summary>
		public void AddTeamMember(int messageId, string userId, bool pIsConfirm = false, Action<AddMemberResponse> callback = null)
		{
			this.Server.AddMember(new AddMemberRequestData
			{
				userId = userId,
				isConfirm = pIsConfirm
			}, delegate (AddMemberResponse response)
			{
				this.OnTeamMemberAdded(messageId, response);
				EventHelper.SafeCall(callback, response);
			});
		}

		/// <summary>
		/// The "kicked_group" chat message goes first. The kick request is sent only if that
		/// message returns Ok, so a failed message means no kick.
		/// </summary>
		public void KickTeamMember(TeamMemberItem memberItem)
		{
			ChatUserData messageData = new ChatUserData
			{
				n = memberItem.Name,
				lvl = memberItem.Level,
				fb = memberItem.Fb,
				aid = memberItem.Aid
			};
			this.Server.TeamSendMessage(new ChatMessageRequestData
			{
				subject = "kicked_group",
				text = messageData.ToString()
			}, delegate (BaseServerResponse response)
			{
				if (response.Status == GameServerResponseStatus.Ok)
				{
					this.Server.KickMember(new KickMemberData
					{
						userId = memberItem.Id.ToString()
					}, delegate (BaseServerResponse kickResponse)
					{
						this.OnTeamMemberKicked(memberItem, kickResponse);
					});
				}
			});
		}

		/// <summary>
		/// Needs a loaded team that lists the player under ServerId. The exit request is sent only
		/// after the "left_group" message returns Ok. The callback then runs at once, before the
		/// exit reply arrives.
		/// </summary>
		public void LeaveTeam(Action callback)
		{
			TeamMemberItem teamMemberItem = this.currentTeam.MemberItems.Find((TeamMemberItem x) => x.Id.ToString() == this.ServerId);
			ChatUserData messageData = new ChatUserData
			{
				n = teamMemberItem.Name,
				lvl = teamMemberItem.Level,
				fb = teamMemberItem.Fb,
				aid = teamMemberItem.Aid
			};
			this.Server.TeamSendMessage(new ChatMessageRequestData
			{
				subject = "left_group",
				text = messageData.ToString()
			}, delegate (BaseServerResponse response)
			{
				if (response.Status == GameServerResponseStatus.Ok)
				{
					this.Server.ExitFromTeam(new Action<BaseServerResponse>(this.OnTeamLeft));
					EventHelper.SafeCall(callback);
				}
			});
		}

		public void GetTeamMembers(TeamItem teamItem)
		{
			Server.GetTeamMembers(new TeamRequestData
			{
				teamId = teamItem.Id
			}, delegate (TeamMembersResponse response)
			{
				OnGetTeamMembers(teamItem, response);
			});
		}

		/// <summary>
		/// Delegate.Combine makes the reply run OnChatMessageSend first and then the caller's
		/// callback. The default teamId of 0 is sent as is.
		/// </summary>
		public void SendChatMessage(string subject, string text, int teamId = 0, Action<BaseServerResponse> callback = null)
		{
			Action<BaseServerResponse> act = OnChatMessageSend;
			if (callback != null)
			{
				act = (Action<BaseServerResponse>)Delegate.Combine(act, callback);
			}
			Server.TeamSendMessage(new ChatMessageRequestData
			{
				subject = subject,
				text = text,
				teamId = teamId
			}, act);
		}

		public void EditChatMessage(ChatMessageItem chatMessageItem, string messageType = "")
		{
			Server.TeamEditMessage(new ChatMessageEditData
			{
				id = chatMessageItem.Id,
				text = chatMessageItem.Text,
				type = messageType
			}, delegate (BaseServerResponse response)
			{
				OnChatMessageEdit(chatMessageItem, response);
			});
		}

		public void DeleteChatMessage(int messageId)
		{
			Server.TeamDeleteMessage(new ChatMessageDeleteData
			{
				id = messageId
			}, delegate (BaseServerResponse response)
			{
				OnChatMessageDelete(messageId, response);
			});
		}

		public void GetChatMessages()
		{
			Server.GetChatMessages(OnGetChatMessages);
		}

		/// <summary>
		/// Only raises the refresh flag. The next RefreshMyTeam call does the actual fetch.
		/// </summary>
		public void CheckForMyTeam()
		{
			canRefreshTeam = true;
		}

		/// <summary>
		/// Skipped while no team is loaded. Otherwise this asks the server about messages relative
		/// to lastChatMessageTime.
		/// </summary>
		public void CheckForNewMessages()
		{
			if (currentTeam == null)
			{
				return;
			}
			Server.CheckChatNewMessages(new ChatCheckNewMessageRequestData
			{
				lastMessageTime = lastChatMessageTime,
				teamId = currentTeam.Id
			}, OnCheckChatForNewMessages);
		}

		protected virtual void OnTeamCreated(BaseServerResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				this.Server.GetMyTeam(new Action<MyTeamResponse>(this.OnGetMyTeamAfterCreate));
			}
		}

		protected virtual void OnTeamUpdated(string name, string description, int badgeId, TeamType teamType, int minLevel, BaseServerResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				this.CurrentTeam.Name = name;
				this.CurrentTeam.Description = description;
				this.CurrentTeam.Type = teamType;
				this.CurrentTeam.MinLevel = minLevel;
				this.CurrentTeam.Badge = badgeId;
				EventHelper.SafeCall(this.OnUpdateTeam);
			}
		}

		protected virtual void OnTeamJoined(TeamJoinResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				this.Server.GetMyTeam(new Action<MyTeamResponse>(this.OnGetMyTeamAfterJoin));
			}
		}

		/// <summary>
		/// For every Ok reply, OnRequestTeam is raised, even when data is not 1 or the try block
		/// throws. On data == 1 it posts "joined_wants" to the target team's chat and logs
		/// analytics for the found team. It also starts a 1-second CheckForMyTeam repeat so the
		/// team can be picked up soon after approval.
		/// </summary>
		protected virtual void OnTeamRequested(int teamId, TeamJoinResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				try
				{
					// team request success
					if (response.data == 1)
					{
						string value = MonoSingleton<GameController>.Instance.GetUserInput("aid");
						int badgeId;
						// A missing or non-numeric "aid" input leaves badgeId at 0.
						int.TryParse(value, out badgeId);
						JoinedWantsChatUserData messageData = new JoinedWantsChatUserData
						{
							n = MonoSingleton<GameController>.Instance.GetUserInputDict().Find(x => x.key == "name").name,
							lvl = MonoSingleton<StorageController>.Instance.Progress.Match3Level,
							fb = (FacebookActions.User != null) ? FacebookActions.User.Id : null,
							aid = badgeId,
							d = (MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor() ? 1 : 0),
							t = DTOJoinTeam.triggeredByAction
						};

						this.SendChatMessage("joined_wants", messageData.ToString(), teamId, null);
						FindTeams("id:" + teamId, x =>
						{
							if (x != null && x.Count > 0)
							{
								TeamItem team = x[0];
								MonoSingleton<AnalyticsController>.Instance.Call<ITeamHandler>(y =>
								{
									DTOJoinTeam team2 = new DTOJoinTeam(team);
									team2.isClientDepositor = messageData.d;
									team2.joinAction = "requested";
									team2.levelId = messageData.lvl;
									team2.triggeredBy = messageData.t;
									y.JoinTeam(team2);
								});
							}
						});
						FastCheckMyTeamInvokeId = InvokeHelper.Invoke(CheckForMyTeam, 1, true);
					}
				}
				catch (Exception ex)
				{
					Debug.LogError(ex);
				}
				EventHelper.SafeCall(OnRequestTeam, teamId);
			}
		}

		/// <summary>
		/// The stored teamId is cleared so the GameError fallback in OnGetMyTeam cannot restore the
		/// team that was left.
		/// </summary>
		protected virtual void OnTeamLeft(BaseServerResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				MonoSingleton<AnalyticsController>.Instance.Call<ITeamHandler>(delegate (ITeamHandler x)
				{
					DTOLeaveTeam team = new DTOLeaveTeam(currentTeam);
					team.quit = 0;
					x.LeaveTeam(team);
				});
				currentTeam = null;
				MonoSingleton<StorageController>.Instance.data.progressData.teamData.teamId = 0;
				EventHelper.SafeCall(this.OnLeaveTeam);
			}
		}

		/// <summary>
		/// Reloads the member list of the current team so the kicked member drops out of it.
		/// </summary>
		protected virtual void OnTeamMemberKicked(TeamMemberItem member, BaseServerResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				EventHelper.SafeCall(this.OnKickTeamMember, member);
				GetTeamMembers(this.currentTeam);
			}
		}

		/// <summary>
		/// When data is false the member is not added and a hint is shown. When it is true,
		/// listeners are told and the full team is reloaded.
		/// </summary>
		protected virtual void OnTeamMemberAdded(int id, AddMemberResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				if (response.data)
				{
					EventHelper.SafeCall(this.OnAddTeamMember, id);
					Server.GetMyTeam(OnGetMyTeam);
				}
				else
				{
					ShowHint("Teams.RequestAlreadyConfirmed");
				}
			}
		}

		/// <summary>
		/// A tid of -1 means no team, and currentTeam is left as it was. A GameError or default
		/// status falls back to the team id and badge kept in storage. That fallback team has no
		/// members or join requests. The refresh flag is reset for every status.
		/// </summary>
		protected virtual void OnGetMyTeam(MyTeamResponse response)
		{
			GameServerResponseStatus status = response.Status;
			if (status == GameServerResponseStatus.Ok)
			{
				if (response.data.tid != -1)
				{
					currentTeam = new MyTeamItem
					{
						Id = response.data.tid,
						Name = response.data.name,
						Description = response.data.d,
						MinLevel = response.data.ml,
						Badge = response.data.aid,
						Type = (response.data.tt == 0) ? TeamType.Opened : TeamType.Closed,
						TeamCreaterId = response.data.ce,
						Language = response.data.lg,
						MembersCount = response.data.mc,
						Rating = response.data.pw
					};

					for (int i = 0; i < response.data.members.Length; i++)
					{
						TeamMemberData member = response.data.members[i];
						TeamMemberItem teamMemberItem = new TeamMemberItem
						{
							Id = member.id,
							Name = member.name,
							Level = member.level,
							Fb = member.fb,
							Aid = member.aid,
							TeamHelps = member.teamHelps,
							TeamStatus = member.teamStatus,
							Online = member.on,
							LastOnline = member.online
						};
						currentTeam.MemberItems.Add(teamMemberItem);
					}
					// Join requests may be absent (null), unlike members, which are read without a
					// check.
					if (response.data.jr != null)
					{
						for (int j = 0; j < response.data.jr.Length; j++)
						{
							JoinRequestResponseData joinRequest = response.data.jr[j];
							JoinRequestItem joinRequestItem = new JoinRequestItem
							{
								Id = joinRequest.id,
								Name = joinRequest.name,
								Fb = joinRequest.fb,
								Level = joinRequest.level,
								Aid = joinRequest.aid
							};
							currentTeam.JoinRequestItems.Add(joinRequestItem);
						}
					}
					EventHelper.SafeCall(OnMyTeamReady, currentTeam);
					EventHelper.SafeCall(OnTeamMembersReady, currentTeam, currentTeam.MemberItems);
					// Stops the fast 1-second refresh started by OnTeamRequested once a real team
					// has loaded.
					if (FastCheckMyTeamInvokeId > 0)
					{
						InvokeHelper.StopRepeatedInvoke(FastCheckMyTeamInvokeId);
					}
				}
			}
			else if (status == GameServerResponseStatus.GameError || status == default(GameServerResponseStatus))
			{
				// server couldn't get my team so we saved team id in local storage (this is implementation of "safe" storage)
				var teamData = MonoSingleton<StorageController>.Instance.data.progressData.teamData;
				if (teamData.teamId != 0)
				{
					currentTeam = new MyTeamItem{
						Badge = teamData.badge,
						Id = teamData.teamId
					};
					EventHelper.SafeCall(this.OnMyTeamReady, currentTeam);
				}
			}

			canRefreshTeam = false;
		}

		/// <summary>
		/// Chat is fetched only when the reply holds an actual team.
		/// </summary>
		protected virtual void OnGetMyTeamWithChat(MyTeamResponse response)
		{
			OnGetMyTeam(response);
			if ((response.Status == GameServerResponseStatus.Ok) && (response.data.tid != -1))
			{
				GetChatMessages();
			}
		}

		protected virtual void OnGetMyTeamAfterCreate(MyTeamResponse response)
		{
			OnGetMyTeamWithChat(response);
			EventHelper.SafeCall(this.OnCreateTeam);
			MonoSingleton<AnalyticsController>.Instance.Call<ITeamHandler>(delegate (ITeamHandler x)
			{
				x.CreateTeam(new DTOCreateTeam(currentTeam));
			});
		}

		protected virtual void OnGetMyTeamAfterJoin(MyTeamResponse response)
		{
			// OnLeaveTeam is raised before the new team loads so listeners drop the old team
			// first; SafeCall does nothing if there are no subscribers.
			EventHelper.SafeCall(OnLeaveTeam);
			OnGetMyTeamWithChat(response);
			if (response.Status == GameServerResponseStatus.Ok)
			{
				EventHelper.SafeCall(OnJoinTeam);
				// Finds the player's own entry by ServerId to fill the "joined_group" chat
				// message. This assumes the reloaded team lists the player.
				TeamMemberItem teamMemberItem = currentTeam.MemberItems.Find(x => x.Id.ToString() == ServerId);
				ChatUserData messageData = new ChatUserData
				{
					n = teamMemberItem.Name,
					lvl = teamMemberItem.Level,
					fb = teamMemberItem.Fb,
					aid = teamMemberItem.Aid
				};
				SendChatMessage("joined_group", messageData.ToString());
				MonoSingleton<AnalyticsController>.Instance.Call<ITeamHandler>(delegate (ITeamHandler x)
				{
					DTOJoinTeam team = new DTOJoinTeam(currentTeam);
					team.isClientDepositor = (MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor() ? 1 : 0);
					team.joinAction = "joined_to_open";
					team.levelId = messageData.lvl;
					team.triggeredBy = DTOJoinTeam.triggeredByAction;
					x.JoinTeam(team);
				});
			}
		}

		/// <summary>
		/// OnGetMyTeam runs first. When the reply code is 107, the team is then dropped, logged as
		/// a quit, cleared in storage and OnLeaveTeam is raised.
		/// </summary>
		protected virtual void OnGetMyTeamAfterKick(MyTeamResponse response)
		{
			OnGetMyTeam(response);
			if (response.code == 107)
			{
				MonoSingleton<AnalyticsController>.Instance.Call<ITeamHandler>(delegate (ITeamHandler x)
				{
					DTOLeaveTeam dtoLeaveTeam = new DTOLeaveTeam(currentTeam);
					dtoLeaveTeam.quit = 1;
					x.LeaveTeam(dtoLeaveTeam);
				});
				currentTeam = null;
				MonoSingleton<StorageController>.Instance.data.progressData.teamData.teamId = 0;
				EventHelper.SafeCall(this.OnLeaveTeam);
			}
		}

		/// <summary>
		/// The callback always runs. On a failed status it receives the unchanged previous list.
		/// </summary>
		protected virtual void OnGetTeams(TeamsResponse response, Action<List<TeamItem>> callback)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				teams.Clear();
				for (int i = 0; i < response.data.Length; i++)
				{
					TeamResponseData teamsResponseData = response.data[i];
					TeamItem item = new TeamItem
					{
						Id = teamsResponseData.tid,
						Name = teamsResponseData.name,
						Description = teamsResponseData.d,
						MinLevel = teamsResponseData.ml,
						Badge = teamsResponseData.aid,
						Type = (teamsResponseData.tt == 0) ? TeamType.Opened : TeamType.Closed,
						TeamCreaterId = teamsResponseData.ce,
						Language = teamsResponseData.lg,
						MembersCount = teamsResponseData.mc,
						Rating = teamsResponseData.pw
					};
					teams.Add(item);
				}
			}
			EventHelper.SafeCall<List<TeamItem>>(callback, teams);
		}

		/// <summary>
		/// On failure, listeners get an empty list. When the fetched team is the current one,
		/// members not yet in currentTeam are added to it. Existing entries are never removed or
		/// updated.
		/// </summary>
		protected virtual void OnGetTeamMembers(TeamItem teamItem, TeamMembersResponse response)
		{
			List<TeamMemberItem> list = new List<TeamMemberItem>();
			if (response.Status == GameServerResponseStatus.Ok)
			{
				for (int i = 0; i < response.data.Length; i++)
				{
					TeamMemberData teamMemberData = response.data[i];
					TeamMemberItem teamMemberItem = new TeamMemberItem
					{
						Id = teamMemberData.id,
						Name = teamMemberData.name,
						Level = teamMemberData.level,
						Fb = teamMemberData.fb,
						Aid = teamMemberData.aid,
						TeamHelps = teamMemberData.teamHelps,
						TeamStatus = teamMemberData.teamStatus,
						Online = teamMemberData.on,
						LastOnline = teamMemberData.online
					};
					list.Add(teamMemberItem);
					if (currentTeam != null && currentTeam.Id == teamItem.Id && currentTeam.MemberItems.Find(x => x.Id == teamMemberItem.Id) == null)
					{
						currentTeam.MemberItems.Add(teamMemberItem);
					}
				}
				// Sorts with the ordering defined by TeamMemberItem.
				list.Sort();
			}
			EventHelper.SafeCall(OnTeamMembersReady, teamItem, list);
		}

		protected virtual void OnChatMessageSend(BaseServerResponse response)
		{
			EventHelper.SafeCall(OnSendChatMessage, response.Status == GameServerResponseStatus.Ok);
		}

		protected virtual void OnChatMessageEdit(ChatMessageItem chatMessageItem, BaseServerResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				EventHelper.SafeCall(OnEditChatMessage, chatMessageItem);
			}
		}

		protected virtual void OnChatMessageDelete(int messageId, BaseServerResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				EventHelper.SafeCall(OnDeleteChatMessage, messageId);
			}
		}

		/// <summary>
		/// The member-change check must run before chatMessages is replaced, because it compares
		/// against the old contents. A reply with code 107 triggers a team reload through
		/// OnGetMyTeamAfterKick.
		/// </summary>
		protected virtual void OnGetChatMessages(ChatMessagesResponse response)
		{
			var hasNewUserList = false;
			var list = new List<ChatMessageItem>();
			if (response.Status == GameServerResponseStatus.Ok)
			{
				foreach (var responseData in response.data.messages)
				{
					ChatMessageItem chatMessageItem;
					list.Add(chatMessageItem = new ChatMessageItem
					{
						Id = responseData.id,
						UserId = responseData.uid,
						Subject = responseData.s,
						Text = responseData.m,
						Time = responseData.t
					});

					// This is checked only when messages were already cached, so the first load
					// never triggers a member reload. Once a "joined_group" or "left_group"
					// message not in the cache is found, the flag stays true. Example: 10 messages
					// cached and the fetch brings a new "left_group", so GetTeamMembers runs after
					// the update.
					if (!hasNewUserList && !chatMessages.Contains(chatMessageItem) && chatMessages.Count != 0)
						hasNewUserList = chatMessageItem.Subject == "joined_group" || chatMessageItem.Subject == "left_group";
				}
				list.Sort();
				this.chatMessages.Clear();
				this.chatMessages.AddRange(list);
				this.lastChatMessageTime = response.data.lastMessageTime;
				if (hasNewUserList)
				{
					GetTeamMembers(currentTeam);
				}
				EventHelper.SafeCall(OnChatMessagesReady, list);
			}
			else
			{
				if (response.code == 107)
				{
					Server.GetMyTeam(OnGetMyTeamAfterKick);
				}
			}
		}

		protected virtual void OnCheckChatForNewMessages(ChatCheckNewMessagesResponse response)
		{
			if (response.Status == GameServerResponseStatus.Ok)
			{
				EventHelper.SafeCall(OnCheckNewChatMessages, response.data);
			}
		}

		/// <summary>
		/// Does nothing while no team is loaded. Otherwise it shares a link whose f parameter is
		/// the team id, which TryConnectByDeepLink reads back. The sign parameter is computed from
		/// that same id.
		/// </summary>
		public virtual void InviteByShare()
		{
			if(CurrentTeam != null)
			{
				string deepLink = string.Format("{0}v2/link?tp=0&f={1}&lang={2}&tk={3}&dk={4}&i={5}&s={6}",
					ConstantsNetwork.GetBaseURL(),
					CurrentTeam.Id,
					Language.CurrentLanguage().ToString(),
					INVITE_DESCRIPTION_ID,
					INVITE_TITLE_ID,
					INVITE_IMAGE_ID,
					DeepLinkUtils.GetSign(CurrentTeam.Id.ToString())
				);

				MonoSingleton<SharingManager>.Instance.Share(Language.Get("Teams.Share.Invite.Title", "Journal"), null, Language.Get("Teams.Share.Invite.Body", "Journal") + " " + deepLink, null, delegate
				{
				});
			
				MonoSingleton<AnalyticsController>.Instance.Call<ITeamHandler>(delegate (ITeamHandler x)
				{
					x.InviteFriendToTeam(new DTOInviteFriendToTeam(currentTeam));
				});
			}
		}

		/// <summary>
		/// Returns false and shows the no-internet hint when reachability fails or when
		/// reachability passes but the server reports offline.
		/// </summary>
		public virtual bool IsInternetConnection()
		{
			if (GameServer.Instance.CheckReachability())
			{
				if (!GameServer.Instance.IsOnline())
				{
					NoInterenConnection();
					return false;
				}
			}
			else
			{
				NoInterenConnection();
				return false;
			}
			return true;
		}

		public virtual void NoInterenConnection()
		{
			var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
			popup.OpenPopup(popupParams =>
			{
			}, Language.Get("Teams.NoInternet", "Journal"), 2f);
		}

		/// <summary>
		/// Opens the shared hint popup with the localized text for languageKey from the given
		/// sheet. The popup callback does nothing.
		/// </summary>
		public virtual void ShowHint(string languageKey, string sheet = "Journal")
		{
			UIHintPopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
			popup.OpenPopup(delegate (PopupCallbackParameters popupParams)
			{
			}, Language.Get(languageKey, sheet), 2);
		}
	}
}
