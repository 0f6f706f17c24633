/*
 * Inspector context-menu entries that each fire one team request with fixed sample values through
 * the assigned TeamsGameServer. Every call passes a null callback, so the only visible result is
 * the server wrapper's own logging when that is enabled.
 */
using UnityEngine;
using Teams.Network;

namespace Teams.Tests
{
    public class TestTeamsRequests : MonoBehaviour
    {
        /// <summary>
        /// TeamsGameServer is neither a Unity object nor marked Serializable, so Unity does not
        /// serialize this field; it must be set from code before a menu entry is used.
        /// </summary>
        public TeamsGameServer server;

        [ContextMenu("CreateTeam")]
        public void CreateTeam()
        {

            CreateTeamData data = new CreateTeamData();
            data.name = "SampleSquad";
            data.aid = 1;
            data.tt = 0;
            data.ml = 25;
            data.d = "Test Teams for Development";
            server.CreateTeam(data, null);
        }

        [ContextMenu("ExitFromTeam")]
        public void ExitFromTeam()
        {
            server.ExitFromTeam(null);
        }

        [ContextMenu("JoinTeam")]
        public void JoinTeam()
        {
            TeamRequestData data = new TeamRequestData();
            data.teamId = 1;
            server.JoinTeam(data, null);
        }

        [ContextMenu("TeamMembers")]
        public void TeamMembers()
        {
            TeamRequestData data = new TeamRequestData();
            data.teamId = 1;
            server.GetTeamMembers(data, null);
        }

        [ContextMenu("FindTeam")]
        public void FindTeam()
        {
            var data = new FindTeamData();
            data.teamName = "SampleSquad";
            // A second run within 30 seconds is answered from FindTeam's cache without a request.
            server.FindTeam(data, null);
        }

        [ContextMenu("KickMember")]
        public void KickMember()
        {
            KickMemberData data = new KickMemberData();
            data.userId = 3218.ToString();

            // Besides the kick request, this sends a letter that reads the current team's name, so
            // a current team must exist.
            server.KickMember(data, null);
        }
    }
}
