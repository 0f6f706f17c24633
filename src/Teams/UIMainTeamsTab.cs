using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Teams
{
    /// <summary>
    /// Root teams tab. It picks the no-team or in-team tab group from connection and membership,
    /// and reopens when team events fire.
    /// </summary>
    public class UIMainTeamsTab : MonoBehaviour, ITab
    {
        protected TeamsController teamsController;

        /// <summary>
        /// Идентификатор окна
        /// </summary>
        [SerializeField]
        protected string id;
        /// <summary>
        /// Индикатор нет интернет соединения
        /// </summary>
        [SerializeField]
        protected GameObject noInternetConnection;
        /// <summary>
        /// Группа табов для окна поиска команды
        /// </summary>
        [SerializeField]
        protected TabGroup noTeamGroup;
        /// <summary>
        /// Группа табов для окна с командами
        /// </summary>
        [SerializeField]
        protected TabGroup inTeamGroup;
        /// <summary>
        /// Значки команды
        /// </summary>
        [SerializeField]
        protected Image[] teamBadgeIcons;
        /// <summary>
        /// Задники значка команды
        /// </summary>
        [SerializeField]
        protected Image[] teamBadgeBacks;
        /// <summary>
        /// Онлайн в команде
        /// </summary>
        [SerializeField]
        protected TMP_Text[] onlines;

        public UIBaseWindow parentWindow;

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        /// <summary>
        /// Группа табов для окна поиска команды
        /// </summary>
        public TabGroup NoTeamGroup
        {
            get
            {
                return noTeamGroup;
            }
        }
        /// <summary>
        /// Группа табов для окна с командами
        /// </summary>
        public TabGroup InTeamGroup
        {
            get
            {
                return inTeamGroup;
            }
        }
        /// <summary>
        /// Unlike the other tabs, availability depends on the controller, and teamsController must
        /// be set by InitTab first.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return teamsController.IsAvailable();
            }
        }
        public bool IsOpened
        {
            get;
            set;
        }
        /// <summary>
        /// Группа табов
        /// </summary>
        public TabGroup ParentGroup
        {
            get;
            set;
        }
        
        public void InitTab()
        {
            teamsController = MonoSingleton<GameController>.Instance.TeamsController;

            noTeamGroup.parentWindow = parentWindow;
            noTeamGroup.Init();

            inTeamGroup.parentWindow = parentWindow;
            inTeamGroup.Init();

            // These subscriptions are never removed in the code shown here.
            teamsController.OnCreateTeam += OnCreateTeam;
            teamsController.OnJoinTeam += OnJoinTeam;
            teamsController.OnRequestTeam += OnRequestTeam;
            teamsController.OnKickTeamMember += OnKickTeamMember;
            teamsController.OnLeaveTeam += OnLeaveTeam;
            teamsController.OnUpdateTeam += OnUpdateTeam;
        }

        /// <summary>
        /// Метод вызываемый при создании команды с помощью событий
        /// </summary>
        public void OnCreateTeam()
        {
            // IsOpened is reset so OpenTab picks the tab group again, now that membership has
            // changed.
            IsOpened = false;
            OpenTab();
            // Goes to tab index 1 of the in-team group after OpenTab has chosen tab 0.
            inTeamGroup.OpenTab(1);
        }
        /// <summary>
        /// Метод вызываемый при вступлении в команду с помощью событий
        /// </summary>
        public void OnJoinTeam()
        {
            IsOpened = false;
            OpenTab();
            inTeamGroup.OpenTab(1);
        }
        /// <summary>
        /// Метод вызываемый при оправке запроса в команду с помощью событий
        /// </summary>
        /// <param name="teamId">Идентификатор команды</param>
        public void OnRequestTeam(int teamId)
        {
            OpenTab();
        }
        /// <summary>
        /// Метод вызываемый при кике игрока из команды с помощью событий
        /// </summary>
        /// <param name="member">Участник команды</param>
        public void OnKickTeamMember(TeamMemberItem member)
        {
            OpenTab();
        }
        /// <summary>
        /// Метод вызываемый при выходе из команды с помощью событий
        /// </summary>
        public void OnLeaveTeam()
        {
            IsOpened = false;
            OpenTab();
        }

        public void OnUpdateTeam()
        {
            UpdateBadge();
            inTeamGroup.OpenTab(1);
        }

        /// <summary>
        /// Метод вызывваемый в момент обновления команды
        /// </summary>
        public void OnRefresh()
        {
            // Called after RefreshMyTeam. This only returns to the choice below if CanRefreshTeam
            // is false by then; otherwise it refreshes again.
            OpenTab();
        }

        public void OpenTab()
        {
            gameObject.SetActive(true);

            // Если есть интернет соединение
            if (GameServer.Instance.CheckReachability())
            {
                if (GameServer.Instance.IsOnline())
                {
                    // Отключаем сообщение об отсутствии соединения
                    noInternetConnection.SetActive(false);


                    if (teamsController.CanRefreshTeam)
                    {
                        // Команда для обновления локально была сброшена
                        // Возможно пользователь был удален из команды
                        teamsController.RefreshMyTeam(OnRefresh);
                    }
                    else
                    {
                        // Устанавливаем активную группу табов в зависимости от наличия команды
                        // Если окно ещё не открывалось
                        if (!IsOpened)
                        {
                            MyTeamItem team = teamsController.CurrentTeam;
                            if (team == null)
                            {
                                noTeamGroup.SetActive(true);
                                inTeamGroup.SetActive(false);
                                noTeamGroup.OpenTab(0);

                                IsOpened = true;
                            }
                            else
                            {
                                inTeamGroup.SetActive(true);
                                noTeamGroup.SetActive(false);

                                UpdateBadge();

                                inTeamGroup.OpenTab(0);

                                IsOpened = true;
                            }
                        }

                        if(teamsController.CurrentTeam != null)
                        {
                            // The count is the same for every label; it is recomputed inside the
                            // loop. Example: 3 of 20 members online shows "3/20".
                            foreach (var text in onlines)
                            {
                                int onlineCount = teamsController.CurrentTeam.MemberItems.FindAll(x => x.Online).Count;
                                int memberCount = teamsController.CurrentTeam.MemberItems.Count;
                                text.text = string.Format("{0}/{1}", onlineCount, memberCount);
                            }
                        }
                    }
                }
                else
                {
                    // The server is reachable but marked offline, so a server check starts before
                    // the offline view shows.
                    GameServer.Instance.CheckServer();

                    // Включаем сообщение об отсутствии соединения
                    NoInternet();
                }
            }
            else
            {
                // Включаем сообщение об отсутствии соединения
                NoInternet();
            }
        }

        public void CloseTab()
        {
            gameObject.SetActive(false);
        }

        public void UpdateTab()
        {
        }

        /// <summary>
        /// It needs a current team, and it sets icon and back pairs by index, so teamBadgeBacks
        /// must be at least as long as teamBadgeIcons.
        /// </summary>
        public void UpdateBadge()
        {
            MyTeamItem team = teamsController.CurrentTeam;
            int badgeIcon = TeamsController.getBadgeIcon(team.Badge);
            int badgeBack = TeamsController.getBadgeBack(team.Badge);

            for (int i = 0; i < teamBadgeIcons.Length; i++)
            {
                teamBadgeIcons[i].sprite = teamsController.BadgeIcons.array[badgeIcon];
                teamBadgeBacks[i].sprite = teamsController.BadgeBacks.array[badgeBack];
            }
        }

        /// <summary>
        /// The offline view always falls back to the no-team group, tab 0.
        /// </summary>
        private void NoInternet()
        {
            noInternetConnection.SetActive(true);
            noTeamGroup.SetActive(true);
            inTeamGroup.SetActive(false);
            NoTeamGroup.OpenTab(0);
        }
    }
}
