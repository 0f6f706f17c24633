/*
 * A users container that requests avatars only for player rows and skips team rows, which show
 * badges instead.
 */
using Tournaments.Network;
using UnityEngine;

namespace Tournaments.UI
{
    public class UITournamentTeamsContainer : UITournamentUsersContainer
    {
        public override void GetAvatar(UITournamentUser user)
        {
            if (!user.Origin.isTeam)
                base.GetAvatar(user);
        }
    }
}
