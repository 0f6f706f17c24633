/*
 * Server reply holding a single UserTournamentData, plus the base status fields.
 */
using System;

namespace Tournaments.Network
{
    [Serializable]
    public class UserTournamentResponce : BaseServerResponce
    {
        public UserTournamentData data;
    }
}
