/*
 * Popup that shows one team's details and lets the player join an open team or send a request to a
 * closed one. Assigning Team fills the labels, badge and buttons at once, then asks
 * TeamsController for the member list. The popup stays locked against closing until the
 * OnTeamMembersReady event delivers members for this same team, which builds one row per member.
 * Join and request actions first check the level requirement. If the player already belongs to a
 * team, they also ask for confirmation through the service popup.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
    public class UITeamItemInfoPopup : UIPopupWindow
    {
        /// <summary>
        /// Fetched lazily on the first OnTeamSet; the member-list event is subscribed at the same
        /// moment, so the subscription happens once per popup instance.
        /// </summary>
        protected TeamsController teamsController;

        /// <summary>
        /// Rows currently shown; each one is destroyed and the list emptied before a new member
        /// list is built.
        /// </summary>
        protected List<UITeamMemberItem> uiTeamMembers = new List<UITeamMemberItem>();

        protected TeamItem team;

        [SerializeField]
        protected TMP_Text nameText;

        [SerializeField]
        protected TMP_Text descriptionText;

        [SerializeField]
        protected TMP_Text minLevelText;

        [SerializeField]
        protected TMP_Text ratingText;

        [SerializeField]
        protected TMP_Text membersCountText;

        [SerializeField]
        protected TMP_Text typeText;

        [SerializeField]
        protected Image typeBack;

        [SerializeField]
        protected Image badgeIcon;

        [SerializeField]
        protected Image badgeBack;

        [SerializeField]
        protected GameObject joinBtn;

        [SerializeField]
        protected GameObject maxMembers;

        [SerializeField]
        protected GameObject requestBtn;

        [SerializeField]
        protected GameObject requestBtnGrey;

        [SerializeField]
        protected UITeamMembersScroll uiTeamMembersScroll;

        [SerializeField]
        protected RectTransform uiTeamMembersRoot;

        [SerializeField]
        protected UITeamMemberItem uiTeamMemberTemplate;

        [SerializeField]
        protected Sprite typeBackOpened;

        [SerializeField]
        protected Sprite typeBackClosed;

        [SerializeField]
        protected GameObject waitBlock;

        /// <summary>
        /// True from the moment members are requested until they arrive; CloseWindow does nothing
        /// while it is set.
        /// </summary>
        private bool lockClose;

        public TeamItem Team
        {
            get
            {
                return team;
            }
            set
            {
                // The field is written before OnTeamSet runs, because OnTeamSet reads it.
                team = value;
                OnTeamSet();
            }
        }

        public List<UITeamMemberItem> UITeamMembers
        {
            get
            {
                return uiTeamMembers;
            }
        }

        public virtual void OnTeamSet()
        {
            // Only the first call reaches this branch, since teamsController stays assigned
            // afterwards.
            if (!teamsController)
            {
                teamsController = GameController.Instance.TeamsController;
                teamsController.OnTeamMembersReady += OnTeamMembersReady;
            }
            // Setting Team to null leaves the current labels and rows unchanged.
            if (team != null)
            {
                ShowWaitBlock(true);
                nameText.text = team.Name;
                descriptionText.text = team.Description;
                minLevelText.text = team.MinLevel.ToString();
                ratingText.text = team.Rating.ToString();
                // Shows current over maximum members, for example 12 members with a maximum of 30
                // gives "12/30".
                membersCountText.text = string.Format("{0}/{1}", team.MembersCount, teamsController.MaxTeamMembers);
                typeText.text = ((team.Type == TeamType.Opened) ? Language.Get("Teams.TeamType.Opened", "Journal") : Language.Get("Teams.TeamType.Closed", "Journal"));
                typeBack.sprite = ((team.Type != TeamType.Opened) ? typeBackClosed : typeBackOpened);
                // The single Badge value is split into two indices, one into the icon sprite array
                // and one into the background sprite array.
                int badgeIconIndex = TeamsController.getBadgeIcon(team.Badge);
                int badgeBackIndex = TeamsController.getBadgeBack(team.Badge);
                this.badgeIcon.sprite = teamsController.BadgeIcons.array[badgeIconIndex];
                this.badgeBack.sprite = teamsController.BadgeBacks.array[badgeBackIndex];
                // True when the player has no team or is looking at a team other than their own.
                bool notCurrentTeam = teamsController.CurrentTeam == null || team.Id != teamsController.CurrentTeam.Id;
                // Join is offered only for an open team that has a free slot and is not the
                // player's own team.
                joinBtn.SetActive(team.Type == TeamType.Opened && team.MembersCount < teamsController.MaxTeamMembers && notCurrentTeam);
                bool canRequest = team.Type == TeamType.Closed && team.MembersCount < teamsController.MaxTeamMembers && notCurrentTeam;
                // A request already sent to this team swaps the active request button for its grey
                // twin; a closed team that is full or is the player's own team shows neither.
                bool requestSent = teamsController.IsRequestSent(team.Id);
                requestBtn.SetActive(canRequest && !requestSent);
                requestBtnGrey.SetActive(canRequest && requestSent);
                // Shown whenever the team is at or above the limit, independent of the team type.
                maxMembers.SetActive(team.MembersCount >= teamsController.MaxTeamMembers);
                // Old rows are removed now, the scroll is initialised (it only sets itself up
                // once), and the member list is requested; the reply arrives later through
                // OnTeamMembersReady.
                ClearMembers();
                uiTeamMembersScroll.Init();
                teamsController.GetTeamMembers(team);
                lockClose = true;
            }
        }

        public void OnJoinButtonClick()
        {
            if (!CheckTeamConditions())
            {
                return;
            }
            // Subscribed before joining so the popup closes when the controller reports the
            // player's team; if the player declines the confirmation the handler is removed again.
            teamsController.OnMyTeamReady += OnMyTeamReady;
            if (teamsController.CurrentTeam != null)
            {
                UIServicePopup window = UIMainController.Instance.GetWindow<UIServicePopup>(teamsController.ServiceTeamPopupId);
                window.OpenPopup(delegate(PopupCallbackParameters popupParams)
                {
                    if (popupParams.CallbackType == PopupCallbackType.Accepted)
                    {
                        // Joining while already in a team happens only after the player accepts
                        // the confirmation popup.
                        teamsController.JoinTeam(team.Id);
                    }
                    else
                    {
                        teamsController.OnMyTeamReady -= OnMyTeamReady;
                    }
                }, Language.Get("Teams.AskJoinTeam", "Journal"), Language.Get("Teams.AskJoinTeamAccept", "Journal"), Language.Get("Teams.AskJoinTeamDeny", "Journal"));
            }
            else
            {
                teamsController.JoinTeam(team.Id);
            }
        }

        public void OnRequestButtonClick()
        {
            if (!CheckTeamConditions())
            {
                return;
            }
            if (teamsController.CurrentTeam != null)
            {
                UIServicePopup window = UIMainController.Instance.GetWindow<UIServicePopup>(teamsController.ServiceTeamPopupId);
                // Declining does nothing. Accepting sends the request, records it and greys the
                // button, then leaves the current team and closes the popup once the leave
                // completes.
                window.OpenPopup(delegate(PopupCallbackParameters popupParams)
                {
                    if (popupParams.CallbackType == PopupCallbackType.Accepted)
                    {
                        teamsController.RequestTeam(team.Id);
                        teamsController.AddSentRequests(team.Id);
                        requestBtnGrey.SetActive(true);
                        requestBtn.SetActive(false);
                        teamsController.LeaveTeam(delegate
                        {
                            ClosePopupAccepted();
                        });
                    }
                }, Language.Get("Teams.AskRequestTeam", "Journal"), Language.Get("Teams.AskRequestTeamAccept", "Journal"), Language.Get("Teams.AskRequestTeamDeny", "Journal"));
            }
            else
            {
                // With no current team, the request is sent and recorded at once and the popup
                // stays open with the grey button.
                teamsController.RequestTeam(team.Id);
                teamsController.AddSentRequests(team.Id);
                requestBtnGrey.SetActive(true);
                requestBtn.SetActive(false);
            }
        }

        public void OnAlreadyRequestButtonClick()
        {
            // Used by the grey request button; it only shows a two-second hint.
            UIHintPopup window = UIMainController.Instance.GetWindow<UIHintPopup>("HintPopup");
            window.OpenPopup(delegate
            {
            }, Language.Get("Teams.RequestAlreadySent", "Journal"), 2f);
        }

        /// <summary>
        /// Ignored while members are loading. Otherwise the parent window, if any, is reopened
        /// before this popup closes.
        /// </summary>
        public override void CloseWindow()
        {
            if (!lockClose)
            {
                if (ParentWindow != null)
                {
                    ParentWindow.OpenWindow();
                }
                base.CloseWindow();
            }
        }

        public virtual void OnMyTeamReady(MyTeamItem myTeam)
        {
            // Unsubscribed first so a later team update does not close another instance of this
            // popup.
            teamsController.OnMyTeamReady -= OnMyTeamReady;
            ClosePopupAccepted();
        }

        public virtual void OnTeamMembersReady(TeamItem teamItem, List<TeamMemberItem> members)
        {
            // The controller event is shared, so member lists for any other team are ignored.
            if (team.Id != teamItem.Id)
            {
                return;
            }
            ShowWaitBlock(false);
            ClearMembers();
            uiTeamMembersScroll.Clear();
            // Rows are numbered from 1 in list order. Each row is registered with the scroll so
            // its avatar loads only when it comes into view.
            for (int i = 0; i < members.Count; i++)
            {
                TeamMemberItem origin = members[i];
                UITeamMemberItem memberItem = this.InstantiateClone(uiTeamMemberTemplate, uiTeamMembersRoot, Sibling.SetAsLastSibling);
                memberItem.Number = i + 1;
                memberItem.Origin = origin;
                uiTeamMembers.Add(memberItem);
                uiTeamMembersScroll.AddFbHandler(memberItem);
            }
            lockClose = false;
            // Runs one avatar pass straight away, so the first visible rows get avatars without
            // waiting for the user to scroll.
            uiTeamMembersScroll.OnBecomeVisible();
        }

        private void ClearMembers()
        {
            for (int i = 0; i < uiTeamMembers.Count; i++)
            {
                UITeamMemberItem memberItem = uiTeamMembers[i];
                // Destroys the row GameObjects. The scroll's handler list is cleared separately by
                // its own Clear call.
                UnityEngine.Object.Destroy(memberItem.gameObject);
            }
            uiTeamMembers.Clear();
        }

        private bool CheckTeamConditions()
        {
            // A level equal to MinLevel passes. Only a strictly lower Match3Level shows the
            // low-level hint and blocks the action.
            if (team.MinLevel > StorageController.Instance.Progress.Match3Level)
            {
                UIHintPopup window = UIMainController.Instance.GetWindow<UIHintPopup>("HintPopup");
                window.OpenPopup(delegate
                {
                }, Language.Get("Teams.Conditions.LowLevel", "Journal"), 2f);
                return false;
            }
            return true;
        }

        protected virtual void ShowWaitBlock(bool state)
        {
            // The wait block is optional; without one, loading shows no overlay.
            if (!(waitBlock == null))
            {
                waitBlock.SetActive(state);
            }
        }
    }
}
