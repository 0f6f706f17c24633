/*
 * Plain struct of four ints: collected, required and total points, plus a rank.
 */
namespace TournamentCup
{
    public struct CupProgress
    {
        public int collectedPoints;
        public int requiredPoints;
        public int rank;
        public int totalPoints;
    }
}
