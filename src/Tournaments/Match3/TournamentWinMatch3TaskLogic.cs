/*
 * Ties a tournament event to winning match-3 levels. Each finished level adds winLevelScore under
 * the "main_level" source. After rewards are converted, every tournament part sends one
 * special-event analytics record with its current score. The logic is available only while the
 * tournament is running.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Match3Level;
using Tournaments.Match3;
using InGameEvents;

namespace Tournaments.Match3
{
    [NodeGroup("Tournament")]
    public class TournamentWinMatch3TaskLogic : CoreTaskLogicEventPart
    {
        public int winLevelScore = 1;

        protected TournamentEventItem m_TournamentEventItem;

        public override void OnInit()
        {
            // Direct cast: an EventItem that is not a TournamentEventItem throws here, and the
            // other members rely on this field being set.
            m_TournamentEventItem = (TournamentEventItem) EventItem;
        }

        public override IEnumerator FinishLevelRoutine()
        {
            m_TournamentEventItem.AddScores(winLevelScore, "main_level");
            
            yield break;
        }
        
        public override void SendRewardsAfterConvert(List<LevelReward> rewards)
        {
            base.SendRewardsAfterConvert(rewards);

            var parts = m_TournamentEventItem.parts.FindAll(x => x is TournamentPart);
            for (var i = 0; i < parts.Count; i++)
            {
                var part = parts[i] as TournamentPart;

                DTOSpecialEvent data = new DTOSpecialEvent();

                data.TaskId       = m_TournamentEventItem.id;
                data.TaskActionId = "Upgrade";
                data.TypeId       = Match3AnalyiticsController.Instance.typeId;
                data.LevelVer     = Match3AnalyiticsController.Instance.levelVersion;
                data.LevelVerDate = Match3AnalyiticsController.Instance.levelDateTime;
                // The part's total Scores, not the level's gain, is reported as the amount under
                // the event's scoreId.
                data.rewards.Add(new DTOSpecialEvent.SReward { id = m_TournamentEventItem.scoreId, amount = part.Scores });

                AnalyticsController.Instance.Call<ISpecialEventHandler>(x => { x.SpecialEvent(data); });
            }
        }

        public override bool IsLogicAvailable()
        {
            return m_TournamentEventItem.IsRuning();
        }
    }
}
