/*
 * Hosts the player's own team view as a child tab group, plus buttons to leave, edit and invite.
 * InitTab must run first: it fetches the teams controller and initializes the child group. OpenTab
 * then opens the child group's first tab, and UpdateTab forwards updates to it.
 */
using UnityEngine;
using DG.Tweening;

namespace Teams
{
    public class UIMyTeamTab : MonoBehaviour, ITab
    {
        protected TeamsController teamsController;

        /// <summary>
        /// Идентификатор окна
        /// </summary>
        [SerializeField]
        protected string id;
        /// <summary>
        /// Дочерняя группа табов
        /// </summary>
        [SerializeField]
        protected TabGroup childGroup;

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
        /// Дочерняя группа табов
        /// </summary>
        public TabGroup ChildGroup
        {
            get
            {
                return childGroup;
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

        public void InitTab()
        {
            teamsController = MonoSingleton<GameController>.Instance.TeamsController;

            childGroup.Init();
        }
        public void OpenTab()
        {
            gameObject.SetActive(true);

            childGroup.OpenTab(0);
        }
        public void CloseTab()
        {
            gameObject.SetActive(false);
        }
        public void UpdateTab()
        {
            childGroup.UpdateTabs();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку покинуть команду
        /// </summary>
        public void OnLeaveTeamButtonClick()
        {
            UITeamLeaveServicePopup teamLeaveServicePopup = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamLeaveServicePopup>("TeamLeaveServicePopup");
            // Leaving happens only on an accepted confirmation. The popup receives the question,
            // the yes/no texts and the team's packed badge, and LeaveTeam gets an empty completion
            // callback.
            teamLeaveServicePopup.OpenPopup(popupParams => {

                if (popupParams.CallbackType == PopupCallbackType.Accepted)
                {
                    teamsController.LeaveTeam(() => { });
                }
            }, Language.Get("Teams.AskLeaveTeam", "Journal"), Language.Get("QuitGamePopup.Yes", "Common"), Language.Get("QuitGamePopup.No", "Common"), teamsController.CurrentTeam.Badge);
        }
        /// <summary>
        /// Обработчик нажатия на кнопку редактирования команды
        /// </summary>
        public void OnEditTeamButtonClick()
        {
            UITeamEditPopup teamEditPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamEditPopup>("TeamEditPopup");
            // The edit popup is told which window to return to before that window closes, and it
            // then receives this tab's group.
            teamEditPopup.ParentWindow = ParentGroup.parentWindow;
            ParentGroup.parentWindow.CloseWindow();

            teamEditPopup.tabGroup = ParentGroup;
            teamEditPopup.OpenPopup();
        }
        /// <summary>
        /// Обработчик нажатия на кнопку приглашения друзей в команду
        /// </summary>
        public void OnInviteButtonClick()
        {
            // Invitation sharing is handled entirely by the controller.
            teamsController.InviteByShare();
        }
    }
}
