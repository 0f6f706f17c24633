/*
 * Gates the tournament match-3 task logic on team membership: it is active and available only
 * while the user is in a team of the team tournament event.
 */
using Assets.Scripts.Cutscene;

namespace Tournaments.Match3
{
    [NodeGroup("Tournament")]
    public class TeamTournamentMatch3TaskLogicPart : TournamentMatch3TaskLogicPart
    {
        public TeamsTournamentEventItem TeamEvent
        {
            get { return EventItem as TeamsTournamentEventItem; }
        }

        public override bool IsActive()
        {
            return TeamEvent.UserInTeam();
        }

        public override bool IsLogicAvailable()
        {
            return TeamEvent.UserInTeam();
        }
    }
}
