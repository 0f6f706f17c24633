/*
 * Fills one bracket round. Each battle slot gets its battle data plus both teams looked up by tid,
 * or every slot shows a placeholder when the round has no battles.
 */
using System.Linq;
using Tournaments.Network;
using UnityEngine;

public class UIChampionsTournamentRound : MonoBehaviour
{
    [SerializeField] private UIChampionsTournamentBattle[] _battles;
    
    public void SetData(ChampionsTournamentBattle[] battlesData, ChampionsTournamentTeamData[] teamsData)
    {
        if (battlesData.Length == 0)
        {
            for (int i = 0; i < _battles.Length; i++)
            {
                _battles[i].SetEmptyData();
            }
        }
        else
        {
            for (int i = 0; i < _battles.Length; i++)
            {
                // Slot i reads battlesData[i], so a non-empty round needs at least as many battles
                // as there are slots. Teams that are not found come through as null.
                ChampionsTournamentBattle battleData = battlesData[i];
                ChampionsTournamentTeamData t0Data =
                    teamsData.FirstOrDefault(x => x.tid == battleData.t0.tid);
                ChampionsTournamentTeamData t1Data =
                    teamsData.FirstOrDefault(x => x.tid == battleData.t1.tid);
                _battles[i].SetData(battleData, t0Data, t1Data);
            }    
        }
    }
}
