/*
 * Server reply holding an array of UserTournamentData, plus the base status fields.
 */
using System;

namespace Tournaments.Network
{
    [Serializable]
    public class TournamentsResponce : BaseServerResponce
    {
        public UserTournamentData[] data; 
    }
}
