/*
 * Tournament win task logic that stays available only until the save data records the finish
 * cutscene as viewed.
 */
using Assets.Scripts.Cutscene;

namespace Tournaments.Match3
{
    [NodeGroup("Tournament")]
    public class ChestTournamentWinMatch3TaskLogic : TournamentWinMatch3TaskLogic
    {
        public override bool IsLogicAvailable()
        {
            return !m_TournamentEventItem.GetSaveData().viewedFinishCutscene;
        }
    }
}
