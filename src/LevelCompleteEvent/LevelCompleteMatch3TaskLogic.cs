/*
 * Connects a level-complete event to the match-3 level flow. OnInit must run first, because it
 * casts the generic event item to LevelCompleteEventItem and every other method reads that cast.
 * The logic counts as available only while the item reports an active part. At level start and
 * after each reward pass, the item's current level is copied into the match-3 analytics
 * controller. Each reward pass also reports the event's remaining time, id and current level as
 * line progress.
 */
using Assets.Scripts.Cutscene;
using InGameEvents;
using System.Collections.Generic;
using UnityEngine;
using LineEvent;
using System.Linq;

namespace LevelCompleteEvent
{
    [Assets.Scripts.Cutscene.NodeGroup("LevelComplete")]
    public class LevelCompleteMatch3TaskLogic : CoreTaskLogicEventPart
    {
        protected LevelCompleteEventItem _levelCompleteEventItem;

        public override bool IsLogicAvailable()
        {
            // If no part to complete, then no need to use logic.
            return _levelCompleteEventItem.GetActivePart() != null;
        }

        public override void OnInit()
        {
            _levelCompleteEventItem = (LevelCompleteEventItem)EventItem;
        }

        public override void StartLevel()
        {
            base.StartLevel();

            if (MonoSingleton<Match3AnalyiticsController>.HasInstance)
                MonoSingleton<Match3AnalyiticsController>.Instance.additionalEventProgress2 = _levelCompleteEventItem.CurrentLevel;
        }

        public override void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards)
        {
            var activePart = _levelCompleteEventItem.GetActivePart();
            if (activePart)
            {
                // Rewards are sent and progress is added only while the active part still has a
                // reward above the current level. For example, with reward levels 1, 3 and 5 and
                // current level 3, 5 > 3 holds, so both happen; at current level 5, neither
                // happens.
                var isDayStopping = activePart.rewards.Max(x => x.level) > _levelCompleteEventItem.CurrentLevel;
                if (isDayStopping)
                {
                    base.SendRewardsBeforeConvert(rewards);
                    activePart.AddProgress();
                }
            }

            // This report is sent on every reward pass, whether or not progress was added above.
            MonoSingleton<AnalyticsController>.Instance.Call<ILineEventHandler>(x =>
            {
                var data = new DTOLineProgress();
                data.timeToEnd = _levelCompleteEventItem.EndDate - DateTimeUtils.GetCurrentTime();
                data.lineId = _levelCompleteEventItem.id;
                data.progress = _levelCompleteEventItem.CurrentLevel;
                x.LineProgress(data);
            });

            if (MonoSingleton<Match3AnalyiticsController>.HasInstance)
                MonoSingleton<Match3AnalyiticsController>.Instance.additionalEventProgress2 = _levelCompleteEventItem.CurrentLevel;
        }
    }
}
