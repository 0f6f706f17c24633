/*
 * Contract for objects that are handed a TournamentPart through SetTournament.
 */
namespace Assets.Scripts.Cutscene
{
    public interface ITournamentNode
    {
        void SetTournament(TournamentPart tournament);
    }
}
