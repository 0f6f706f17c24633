/*
 * Reuses the team creation form to edit the player's current team. The base OpenTab resets the
 * form, and this override then refills it from the team. Saving runs the same name, description
 * and level checks and sends an update instead of a create.
 */
using UnityEngine;

namespace Teams
{
    public class UIMyTeamEditTab : UICreateTeamTab
    {
        public override void OpenTab()
        {
            // The base call must come first: it clears the inputs and selects badge 0, and the
            // lines below then overwrite those values with the team's own.
            base.OpenTab();

            NecessaryLevel = teamsController.CurrentTeam.MinLevel;
            TeamType = (int)teamsController.CurrentTeam.Type;
            SelectedBadge = teamsController.CurrentTeam.Badge;
            teamNameInput.text = teamsController.CurrentTeam.Name;
            descriptionInput.text = teamsController.CurrentTeam.Description;

            int badgeIcon = TeamsController.getBadgeIcon(teamsController.CurrentTeam.Badge);
            int badgeBack = TeamsController.getBadgeBack(teamsController.CurrentTeam.Badge);

            Sprite icon = teamsController.BadgeIcons.array[badgeIcon];
            Sprite back = teamsController.BadgeBacks.array[badgeBack];
            this.badgeIcon.sprite = icon;
            this.badgeBack.sprite = back;

            teamTypeText.text = Language.Get("Teams.TeamType." + ((TeamType)TeamType), "Journal");

            necessaryLevelText.text = NecessaryLevel.ToString();
        }

        public void OnSaveTeamButtonClick()
        {
            // Unlike creation, saving has no connection check and charges no price before the
            // update is sent.
            if (!CheckTeamName()) return;
            if (!CheckTeamDescription()) return;
            if (!CheckMyLevel()) return;

            string teamName = teamNameInput.text;
            string description = descriptionInput.text;
            int minLevelForJoin = 0;
            int.TryParse(necessaryLevelText.text, out minLevelForJoin);

            teamsController.UpdateTeam(teamName, description, SelectedBadge, (TeamType)TeamType, minLevelForJoin);
            parent.CloseWindow();
        }
    }
}
