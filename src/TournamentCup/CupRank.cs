/*
 * Serializable rank entry pairing a required point count with a products pack.
 */
namespace TournamentCup
{
    using System;
    using Products;

    [Serializable]
    public struct CupRank
    {
        public int requiredPoints;
        public ProductsPack pack;
    }
}
