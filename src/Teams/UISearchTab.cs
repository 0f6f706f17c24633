/*
 * Team search tab built on the leaders tab's row list, template and root. The player types a name,
 * OnSearchButtonClick asks the TeamsController for matches, and OnTeamsReady rebuilds the result
 * rows in search mode. Rows get baseWindow as their parent window, so a join or request from a
 * result can close the search window. Closing the tab clears the input and the rows so the next
 * opening starts blank.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
    public class UISearchTab: UILeadersTab, ITab
    {
        public UIBaseWindow baseWindow;

        [SerializeField]
        protected TMP_InputField searchInput;
        public GameObject noTeamsText;

        public override void InitTab()
        {
            // The base InitTab is not called; only the controller is cached and the input is
            // capped at the maximum team name length.
            teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            searchInput.characterLimit = teamsController.MaxTeamNameLength;
        }

        protected override void OnTeamsReady(List<TeamItem> teams)
        {
            // Earlier results are destroyed first, so each search replaces the list rather than
            // adding to it.
            ClearTab();
            ShowWaitBlock(false);

            for (int i = 0; i < teams.Count; i++)
            {
                TeamItem team = teams[i];
                UITeamItem uiTeam = this.InstantiateClone(uiTeamTemplate, uiTeamsRoot, Sibling.SetAsLastSibling);
                // Number must be set before Origin, because assigning Origin draws the row and
                // reads Number.
                uiTeam.Number = i + 1;
                uiTeam.Origin = team;
                uiTeam.SetMembersCount(team.MembersCount, teamsController.MaxTeamMembers);
                uiTeam.parentWindow = baseWindow;
                // Search mode hides the number and score on the row.
                uiTeam.SearchMode(true);
                uiTeam.SetCurrentPlayerSettings(team.Id);

                uiTeams.Add(uiTeam);
            }

            // An empty result shows the no-teams message.
            if (teams.Count > 0)
                noTeamsText.SetActive(false);
            else
                noTeamsText.SetActive(true);
        }

        public void OnSearchButtonClick()
        {
            // An empty or null query shows a hint and sends no request.
            if (string.IsNullOrEmpty(searchInput.text))
            {
                UIHintPopup hint = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
                hint.OpenPopup((popupParams) => { }, Language.Get("Teams.Create.EmptyName","Journal"));
                return;
            }
            string query = searchInput.text;
            ShowWaitBlock(true);
            // The wait block stays up until the controller calls OnTeamsReady with the results.
            teamsController.FindTeams(query, OnTeamsReady);
        }

        public override void CloseTab()
        {
            gameObject.SetActive(false);
            if (searchInput != null)
            {
                searchInput.text = string.Empty;
            }
            ClearTab();
            ShowWaitBlock(false);
            noTeamsText.SetActive(false);
        }

        public override void OpenTab()
        {
            gameObject.SetActive(true);
            // The results root is visible only when both the reachability check and the online
            // check pass.
            uiTeamsRoot.gameObject.SetActive(GameServer.Instance.CheckReachability() && GameServer.Instance.IsOnline());
        }

        private void ClearTab()
        {
            for (int i = 0; i < uiTeams.Count; i++)
            {
                UITeamItem uiTeam = uiTeams[i];
                Destroy(uiTeam.gameObject);
            }
            uiTeams.Clear();
        }
    }
}
