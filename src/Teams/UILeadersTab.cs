/*
 * Shows the global team ranking as a list of cards. InitTab fetches the teams controller and shows
 * the wait block. OpenTab asks the controller for teams with the "*globalRank*" query, and its
 * callback OnTeamsReady hides the wait block and rebuilds every card from the result. The search
 * and create buttons each check the connection, open their popup with this tab's group, and close
 * the window that holds the tab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Teams
{
    public class UILeadersTab :  MonoBehaviour, ITab
    {
        /// <summary>
        /// Основной класс логики команд
        /// </summary>
        protected TeamsController teamsController;

        /// <summary>
        /// Идентификатор окна
        /// </summary>
        [SerializeField]
        protected string id;
        /// <summary>
        /// Шаблон карточки
        /// </summary>
        [SerializeField]
        protected UITeamItem uiTeamTemplate;
        /// <summary>
        /// Объект, в котором будут лежать карточки команд
        /// </summary>
        [SerializeField]
        protected RectTransform uiTeamsRoot;
        /// <summary>
        /// Блок ожидания обновления списка
        /// </summary>
        [SerializeField]
        protected GameObject waitBlock;

        /// <summary>
        /// Список команд
        /// </summary>
        protected List<UITeamItem> uiTeams = new List<UITeamItem>();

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
        /// Список окон команд
        /// </summary>
        public List<UITeamItem> UITeams
        {
            get
            {
                return uiTeams;
            }
        }
        public bool IsAvailable
        {
            get
            {
                return true;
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

        public virtual void InitTab()
        {
            teamsController = MonoSingleton<GameController>.Instance.TeamsController;

            ShowWaitBlock(true);
        }

        /// <summary>
        /// The rebuild is all or nothing: the previous cards are destroyed and the list cleared
        /// before new ones are cloned, so repeated results never pile up.
        /// </summary>
        protected virtual void OnTeamsReady(List<TeamItem> teams)
        {
            // Скрываем блок ожидания обновления
            ShowWaitBlock(false);

            for (int i = 0; i < uiTeams.Count; i++)
            {
                UITeamItem uiTeam = uiTeams[i];
                Destroy(uiTeam.gameObject);
            }
            uiTeams.Clear();

            for (int i = 0; i < teams.Count; i++)
            {
                TeamItem team = teams[i];
                // Cards are appended under the root in result order. Number is 1-based, so the
                // first team in the result is shown as 1.
                UITeamItem uiTeam = this.InstantiateClone<UITeamItem>(uiTeamTemplate, uiTeamsRoot, Sibling.SetAsLastSibling);
                // Устанавливаем номер
                uiTeam.Number = i + 1;
                // Отключаем кнопки
                uiTeam.disableButtons = true;
                // Устанавливаем элемент команды
                uiTeam.Origin = team;
                // Количество участников
                uiTeam.SetMembersCount(team.MembersCount, teamsController.MaxTeamMembers);
                // Устанавливаем текущий открытый попап
                uiTeam.parentWindow = ParentGroup.parentWindow;
                // Настраиваем кнопки для текущего игрока
                uiTeam.SetCurrentPlayerSettings(team.Id);

                // Kept here so the next OnTeamsReady can destroy this card.
                uiTeams.Add(uiTeam);
            }
        }

        /// <summary>
        /// Метод открытия попапа поиска команды
        /// </summary>
        public void OnOpenSearchButtonClick()
        {
            // Returns without opening anything when the controller reports no connection, leaving
            // the current window open.
            if(!teamsController.IsInternetConnection())
            {
                return;
            }

            UITeamSearchPopup teamSearchPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamSearchPopup>("TeamSearchPopup");
            teamSearchPopup.tabGroup = ParentGroup;
            teamSearchPopup.OpenPopup();

            ParentGroup.parentWindow.CloseWindow();
        }
        /// <summary>
        /// Метод открытия окна создания команды
        /// </summary>
        public void OnCreateTeamButtonClick()
        {
            if (!teamsController.IsInternetConnection())
            {
                return;
            }

            UITeamCreatePopup teamCreatePopup = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamCreatePopup>("TeamCreatePopup");
            teamCreatePopup.tabGroup = ParentGroup;
            teamCreatePopup.OpenPopup();

            ParentGroup.parentWindow.CloseWindow();
        }

        public virtual void OpenTab()
        {
            gameObject.SetActive(true);

            // Results come back through OnTeamsReady, which replaces whatever cards are currently
            // shown.
            teamsController.FindTeams("*globalRank*", OnTeamsReady);

            // The card root is visible only while the server is both reachable and online,
            // regardless of what the ranking request returns.
            uiTeamsRoot.gameObject.SetActive(GameServer.Instance.CheckReachability() && GameServer.Instance.IsOnline());
        }
        public virtual void CloseTab()
        {
            gameObject.SetActive(false);
        }
        public virtual void UpdateTab()
        {
        }

        protected virtual void ShowWaitBlock(bool state)
        {
            // waitBlock is optional; a missing reference is simply ignored.
            if(waitBlock != null)
            {
                waitBlock.SetActive(state);
            }
        }
    }
}
