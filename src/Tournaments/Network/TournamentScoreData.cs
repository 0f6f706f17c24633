/*
 * Serializable score entry pairing a string type with an int value.
 */
namespace Tournaments.Network
{
    using System;

    [Serializable]
    public struct TournamentScoreData
    {
        public string type;
        public int value;
    }
}
