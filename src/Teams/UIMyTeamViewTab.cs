/*
 * Shows the player's current team in a tab: its badge, name, rating, minimum level, type and a
 * list of member rows. InitTab must run first, because it caches the TeamsController that every
 * other method reads. It also subscribes to the members-ready event and draws any team that is
 * already loaded. Each members event for the current team destroys all existing rows and builds
 * one per member in sorted order. Every row gets this tab as its parent handle, so a click on any
 * row reaches OnChildClick, which collapses the delete buttons on all rows.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
    public class UIMyTeamViewTab : MonoBehaviour, ITab, IParentHandle
    {
        protected TeamsController teamsController;

        [SerializeField]
        protected string id;
        [SerializeField]
        protected Image teamBadgeIcon;
        [SerializeField]
        protected Image teamBadgeBack;
        [SerializeField]
        protected TMP_Text teamNameText;
        [SerializeField]
        protected TMP_Text membersCountText;
        [SerializeField]
        protected TMP_Text raitingText;
        [SerializeField]
        protected TMP_Text necessaryLevelText;
        [SerializeField]
        protected TMP_Text teamTypeText;

        [SerializeField]
        protected UITeamMemberItem uiTeamMemberTemplate;
        [SerializeField]
        protected RectTransform uiTeamMembersRoot;

        [SerializeField]
        protected UITeamMembersScroll uiTeamMembersScroll;

        [SerializeField]
        protected GameObject leaveBtn;
        [SerializeField]
        protected GameObject editBtn;
        [SerializeField]
        protected GameObject inviteBtn;

        [SerializeField]
        protected GameObject waitBlock;

        /// <summary>
        /// Holds the rows built by the last OnTeamMembersReady; they are destroyed and replaced as
        /// a whole on the next event, never updated in place.
        /// </summary>
        protected List<UITeamMemberItem> uiTeamMembers = new List<UITeamMemberItem>();

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public List<UITeamMemberItem> UITeamMembers
        {
            get { return uiTeamMembers; }
        }

        public bool IsAvailable { get { return true; } }
        public bool IsOpened { get; set; }
        public TabGroup ParentGroup { get; set; }

        public void InitTab()
        {
            // Every later call dereferences this field, so OpenTab or OnTeamMembersReady before
            // InitTab would fail.
            teamsController = MonoSingleton<GameController>.Instance.TeamsController;

            // The subscription comes before the direct call below, so members that arrive later
            // are drawn as well.
            teamsController.OnTeamMembersReady += OnTeamMembersReady;

            ShowWaitBlock(true);
            uiTeamMembersScroll.Init();
            OpenTab();
            // With no team loaded, the wait block stays visible until a matching members event
            // arrives.
            if (teamsController.CurrentTeam != null)
            {
                OnTeamMembersReady(teamsController.CurrentTeam, teamsController.CurrentTeam.MemberItems);
            }
        }

        protected virtual void OnTeamMembersReady(TeamItem team, List<TeamMemberItem> members)
        {
            // Events for any other team, or arriving while the player has no team, are ignored and
            // the wait block stays up.
            if (teamsController.CurrentTeam == null || team.Id != teamsController.CurrentTeam.Id) return;
            ShowWaitBlock(false);

            // Sorts the caller's list in place; for the direct call from InitTab this reorders the
            // current team's own member list.
            members.Sort();

            // Old rows are destroyed before new ones are made, so a repeated event never
            // duplicates members.
            for (int i = 0; i < uiTeamMembers.Count; i++)
            {
                UITeamMemberItem uiTeamMember = uiTeamMembers[i];
                Destroy(uiTeamMember.gameObject);
            }
            uiTeamMembers.Clear();
            uiTeamMembersScroll.Clear();

            for (int i = 0; i < members.Count; i++)
            {
                TeamMemberItem member = members[i];
                UITeamMemberItem uiTeamMember = this.InstantiateClone(uiTeamMemberTemplate, uiTeamMembersRoot, Sibling.SetAsLastSibling);
                // Numbers are 1-based positions after sorting: the third member shows 3.
                uiTeamMember.Number = i + 1;
                uiTeamMember.Origin = member;
                // Lets the row report clicks back through OnChildClick.
                uiTeamMember.parentHandle = this;
                uiTeamMember.SetCurrentPlayerSettings(member.Id);
                uiTeamMembers.Add(uiTeamMember);
                uiTeamMembersScroll.AddFbHandler(uiTeamMember);
            }
            // Shows built rows against the cap, e.g. 12 members with a cap of 30 gives "12/30".
            membersCountText.text = string.Format("{0}/{1}", uiTeamMembers.Count, teamsController.MaxTeamMembers);
            uiTeamMembersScroll.OnBecomeVisible();
        }

        public void OpenTab()
        {
            // Collapses any delete buttons left open from the last visit before the tab is shown
            // again.
            for (int i = 0; i < uiTeamMembers.Count; i++)
            {
                uiTeamMembers[i].DisableDeleteButtons();
            }
            gameObject.SetActive(true);
            UpdateUI();
        }

        private void UpdateUI()
        {
            MyTeamItem myTeam = teamsController.CurrentTeam;

            // With no current team, the texts and badge keep whatever they showed before.
            if (myTeam == null) return;

            // The single Badge value is split into two indexes, one into the icon sprite array and
            // one into the back sprite array.
            int iconNumber = TeamsController.getBadgeIcon(myTeam.Badge);
            int backNumber = TeamsController.getBadgeBack(myTeam.Badge);
            teamBadgeIcon.sprite = teamsController.BadgeIcons.array[iconNumber];
            teamBadgeBack.sprite = teamsController.BadgeBacks.array[backNumber];
            teamNameText.text = myTeam.Name;
            raitingText.text = myTeam.Rating.ToString();
            necessaryLevelText.text = myTeam.MinLevel.ToString();
            membersCountText.text = string.Format("{0}/{1}", uiTeamMembers.Count, teamsController.MaxTeamMembers);
            // The localization key is "Teams.TeamType." followed by the type's string form.
            teamTypeText.text = Language.Get("Teams.TeamType." + myTeam.Type, "Journal");

            // The edit button is shown only when IsCreater reports true.
            editBtn.SetActive(teamsController.IsCreater());

            uiTeamMembersScroll.OnBecomeVisible();
        }

        public void CloseTab()
        {
            gameObject.SetActive(false);
        }

        public void UpdateTab()
        {
        }

        /// <summary>
        /// Called by a member row through the parent handle; closes the delete buttons on every
        /// row.
        /// </summary>
        public void OnChildClick()
        {
            for (int i = 0; i < uiTeamMembers.Count; i++)
            {
                uiTeamMembers[i].DisableDeleteButtons();
            }
        }

        private void ShowWaitBlock(bool state)
        {
            // A missing wait block is tolerated, so the tab works without one.
            if (waitBlock != null)
            {
                waitBlock.SetActive(state);
            }
        }
    }
}
