/*
 * Tab that lists teams. InitTab grabs the TeamsController and shows the wait block. OpenTab then
 * activates the tab and asks the controller for teams with a fixed query, so InitTab must run
 * first. OnTeamsReady hides the wait block and replaces every team row with fresh clones of the
 * template.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
    public class UITeamsTab : MonoBehaviour, ITab
    {
        protected TeamsController teamsController;

        [SerializeField]
        protected string id;

        [SerializeField]
        protected UITeamItem uiTeamTemplate;

        [SerializeField]
        protected RectTransform uiTeamsRoot;

        [SerializeField]
        protected GameObject waitBlock;

        [SerializeField]
        protected TMP_InputField searchInput;

        /// <summary>
        /// Rows currently shown; each one is destroyed on every OnTeamsReady before new rows are
        /// built.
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
                // The tab is always reported as available.
                return true;
            }
        }

        public bool IsOpened { get; set; }

        public TabGroup ParentGroup { get; set; }

        public void InitTab()
        {
            teamsController = GameController.Instance.TeamsController;
            ShowWaitBlock(true);
        }

        protected virtual void OnTeamsReady(List<TeamItem> teams)
        {
            ShowWaitBlock(false);
            // Old rows are destroyed before the new list is built, so repeated replies do not
            // stack rows.
            for (int i = 0; i < uiTeams.Count; i++)
            {
                UITeamItem uiTeamItem = uiTeams[i];
                UnityEngine.Object.Destroy(uiTeamItem.gameObject);
            }
            uiTeams.Clear();
            for (int j = 0; j < teams.Count; j++)
            {
                TeamItem teamItem = teams[j];
                UITeamItem newTeamItem = this.InstantiateClone(uiTeamTemplate, uiTeamsRoot, Sibling.SetAsLastSibling);
                // Rows are numbered from 1 in the order the controller returns them.
                newTeamItem.Number = j + 1;
                newTeamItem.Origin = teamItem;
                newTeamItem.SetMembersCount(teamItem.MembersCount, teamsController.MaxTeamMembers);
                // Requires ParentGroup to be set; each row keeps the group's parent window.
                newTeamItem.parentWindow = ParentGroup.parentWindow;
                uiTeams.Add(newTeamItem);
            }
        }

        public void OpenTab()
        {
            base.gameObject.SetActive(true);
            // The result arrives later through OnTeamsReady, which rebuilds the list.
            teamsController.FindTeams("*recommend*", OnTeamsReady);
        }

        public void CloseTab()
        {
            base.gameObject.SetActive(false);
        }

        /// <summary>
        /// Empty: the list is refreshed only when the tab is reopened.
        /// </summary>
        public void UpdateTab()
        {
        }

        private void ShowWaitBlock(bool state)
        {
            if (!(waitBlock == null))
            {
                waitBlock.SetActive(state);
            }
        }
    }
}
