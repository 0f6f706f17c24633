/*
 * One row in a team list: it draws a team's number, name, rating, badge and member count, and
 * offers join or request buttons. Assigning Origin runs OnOriginSet, which draws everything and
 * caches the TeamsController. Number and disableButtons must be set before Origin, and
 * SetCurrentPlayerSettings must come after it. Join and request both check the player's level
 * first, ask for confirmation if the player is already in a team, and in search mode close the
 * parent window afterwards. SearchMode switches the row between list layout and search layout.
 */
using Assets.Scripts.Core;
using ControlledLayout;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
    public class UITeamItem : UIObject<TeamItem>
    {
        [SerializeField]
        protected TMP_Text idText;
        [SerializeField]
        protected Image icon;
        [SerializeField]
        protected Image iconBack;
        [SerializeField]
        protected TMP_Text nameText;
        [SerializeField]
        protected TMP_Text scoresText;
        [SerializeField]
        protected GameObject scoresBack;
        [SerializeField]
        protected TMP_Text membersText;
        [SerializeField]
        protected Image back;

        [SerializeField]
        protected RectTransform freeJoinState;
        [SerializeField]
        protected Button joinButton;

        [SerializeField]
        protected RectTransform requestJoinState;
        [SerializeField]
        protected Button requestButton;
        [SerializeField]
        protected Button requestButtonGrey;
        [SerializeField]
        protected Sprite greyBack;
        [SerializeField]
        protected Sprite blueBack;

        /// <summary>
        /// Assigned only in OnOriginSet; methods that read it fail if called before Origin is set.
        /// </summary>
        private TeamsController teamsController;
        /// <summary>
        /// Set by SearchMode; decides whether actions close the parent window and how the info
        /// popup returns.
        /// </summary>
        private bool isSearchMode = false;

        public UIBaseWindow parentWindow;

        /// <summary>
        /// Read only when Origin is set, so changing it later has no effect until Origin is set
        /// again.
        /// </summary>
        public bool disableButtons = false;

        public int Number { get; set; }

        protected override void OnOriginSet()
        {
            base.OnOriginSet();

            teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            nameText.text = Origin.Name;
            // Rich text is off so a team name containing markup tags shows as typed.
            nameText.richText = false;
            idText.text = Number.ToString();
            scoresText.text = Origin.Rating.ToString();

            // The badge is split into separate icon and back indexes, just as on the team tab.
            int iconNumber = TeamsController.getBadgeIcon(Origin.Badge);
            int backNumber = TeamsController.getBadgeBack(Origin.Badge);
            icon.sprite = MonoSingleton<GameController>.Instance.TeamsController.BadgeIcons.array[iconNumber];
            iconBack.sprite = MonoSingleton<GameController>.Instance.TeamsController.BadgeBacks.array[backNumber];

            // Both states hide both containers; which button is visible is decided below.
            switch (Origin.Type)
            {
                case TeamType.Opened:
                    SetOpenedState();
                    break;
                case TeamType.Closed:
                    SetClosedState();
                    break;
            }

            // No button is offered for the player's own team, for a team whose member count equals
            // the cap, or when disableButtons is set.
            if (teamsController.CurrentTeam != null && teamsController.CurrentTeam.Id == Origin.Id ||
                Origin.MembersCount == teamsController.MaxTeamMembers || disableButtons)
            {

                joinButton.gameObject.SetActive(false);
                requestButton.gameObject.SetActive(false);
            }
            else
            {
                if (Origin.Type == TeamType.Opened)
                {
                    // The listener is removed before it is added, so reusing a row for an
                    // opened team keeps a single handler.
                    joinButton.onClick.RemoveListener(OnJoinButtonClick);
                    joinButton.onClick.AddListener(OnJoinButtonClick);

                    joinButton.gameObject.SetActive(true);
                    requestButton.gameObject.SetActive(false);

                }
                else
                {
                    joinButton.gameObject.SetActive(false);

                    // A closed team shows the grey button once a request to it has been recorded
                    // as sent.
                    if (!teamsController.IsRequestSent(Origin.Id))
                    {
                        requestButton.gameObject.SetActive(true);
                        requestButtonGrey.gameObject.SetActive(false);
                    }
                    else
                    {
                        requestButton.gameObject.SetActive(false);
                        requestButtonGrey.gameObject.SetActive(true);
                    }
                }

            }

        }

        public void OnJoinButtonClick()
        {
            if (!CheckTeamConditions()) return;

            // A player who is already in a team is asked to confirm, because joining means leaving
            // the current team first.
            if (teamsController.CurrentTeam != null)
            {
                UIServicePopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIServicePopup>(teamsController.ServiceTeamPopupId);
                popup.OpenPopup((popupParams) =>
                {
                    if (popupParams.CallbackType == PopupCallbackType.Accepted)
                    {
                        teamsController.LeaveTeam(() =>
                        {
                            // The join runs only in the leave callback, so it follows the leave.
                            teamsController.JoinTeam(Origin.Id);
                            if (isSearchMode == true)
                            {
                                parentWindow.CloseWindow();
                            }
                        });
                    }
                }, Language.Get("Teams.AskJoinTeam", "Journal"), Language.Get("Teams.AskJoinTeamAccept", "Journal"), Language.Get("Teams.AskJoinTeamDeny", "Journal"));
            }
            else
            {
                // With no current team the join is sent right away.
                teamsController.JoinTeam(Origin.Id);
                if (isSearchMode == true)
                {
                    parentWindow.CloseWindow();
                }
            }
        }

        public void OnRequestButtonClick()
        {
            if (!CheckTeamConditions()) return;

            if (teamsController.CurrentTeam != null)
            {
                UIServicePopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIServicePopup>(teamsController.ServiceTeamPopupId);
                popup.OpenPopup((popupParams) =>
                {

                    if (popupParams.CallbackType == PopupCallbackType.Accepted)
                    {
                        // The request is recorded and the button turns grey at once, before the
                        // leave finishes.
                        teamsController.RequestTeam(Origin.Id);
                        teamsController.AddSentRequests(Origin.Id);
                        requestButtonGrey.gameObject.SetActive(true);
                        requestButton.gameObject.SetActive(false);

                        // In this branch the player leaves the current team after requesting, and
                        // the parent window closes only once the leave completes.
                        teamsController.LeaveTeam(() =>
                        {
                            if (isSearchMode == true)
                            {
                                parentWindow.CloseWindow();
                            }
                        });
                    }
                }, Language.Get("Teams.AskRequestTeam", "Journal"), Language.Get("Teams.AskRequestTeamAccept", "Journal"), Language.Get("Teams.AskRequestTeamDeny", "Journal"));

            }
            else
            {
                // With no current team the request is sent without confirmation and without
                // leaving.
                teamsController.RequestTeam(Origin.Id);
                teamsController.AddSentRequests(Origin.Id);
                requestButtonGrey.gameObject.SetActive(true);
                requestButton.gameObject.SetActive(false);

                if (isSearchMode == true)
                {
                    parentWindow.CloseWindow();
                }
            }
        }

        /// <summary>
        /// Shown for the grey button; it only tells the player the request already exists.
        /// </summary>
        public void OnGreyRequestButtonClick()
        {
            UIHintPopup hint = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
            hint.OpenPopup((popupParams) => { }, Language.Get("Teams.RequestAlreadySent", "Journal"));
        }

        public void SetOpenedState()
        {
            freeJoinState.gameObject.SetActive(false);
            requestJoinState.gameObject.SetActive(false);
        }

        public void SetClosedState()
        {
            requestJoinState.gameObject.SetActive(false);
            freeJoinState.gameObject.SetActive(false);
        }

        public void OnContentButtonClick()
        {
            TeamsController teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            UITeamItemInfoPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamItemInfoPopup>(teamsController.TeamItemInfoPopupId);
            window.Team = Origin;
            // In list mode the info popup gets the list window as parent, and that window closes
            // first.
            if(isSearchMode == false)
            {
                window.ParentWindow = parentWindow;
                parentWindow.CloseWindow();
                window.OpenPopup();
            }
            else
            {
                UITeamSearchPopup searchWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamSearchPopup>("TeamSearchPopup");
                window.ParentWindow = null;
                // In search mode the search popup is closed without its parent and is reopened or
                // fully closed by the info popup's result.
                searchWindow.CloseWithoutParent();
                window.OpenPopup((popupParams) =>
                {
                    if (popupParams.CallbackType == PopupCallbackType.Accepted)
                    {
                        // Accepted (e.g. the player joined) closes the search window fully; any
                        // other result reopens it.
                        searchWindow.CloseWindow();
                    }
                    else
                    {
                        searchWindow.OpenWindow();
                    }
                }, false);
            }
        }

        public void SetMembersCount(int count, int max)
        {
            // For example 12 and 30 give "12/30".
            membersText.text = count.ToString() + "/" + max.ToString();
        }

        public void SearchMode(bool isSearch)
        {
            // Search rows hide the position number and score.
            idText.gameObject.SetActive(!isSearch);
            scoresText.gameObject.SetActive(!isSearch);
            scoresBack.SetActive(!isSearch);

            isSearchMode = isSearch;
        }

        public virtual void SetCurrentPlayerSettings(int id)
        {
            // The row for the player's own team gets the blue back, and its Origin badge is
            // replaced by the current team's badge, so the row shows that badge.
            if (teamsController.CurrentTeam != null && id == teamsController.CurrentTeam.Id)
            {
                back.sprite = blueBack;
                MyTeamItem myTeam = teamsController.CurrentTeam;
                Origin.Badge = myTeam.Badge;
                int iconNumber = TeamsController.getBadgeIcon(myTeam.Badge);
                int backNumber = TeamsController.getBadgeBack(myTeam.Badge);
                icon.sprite = MonoSingleton<GameController>.Instance.TeamsController.BadgeIcons.array[iconNumber];
                iconBack.sprite = MonoSingleton<GameController>.Instance.TeamsController.BadgeBacks.array[backNumber];
            }
        }

        private bool CheckTeamConditions()
        {
            // The player's match-3 level must be at least the team's minimum: minimum 20 with
            // level 15 is blocked, while equal levels pass.
            if (Origin.MinLevel > MonoSingleton<StorageController>.Instance.Progress.Match3Level)
            {
                UIHintPopup hint = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
                hint.OpenPopup((popupParams) => { }, Language.Get("Teams.Conditions.LowLevel", "Journal"));
                return false;
            }
            return true;
        }
    }
}
