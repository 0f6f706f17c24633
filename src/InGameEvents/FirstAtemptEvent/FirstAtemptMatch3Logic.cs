/*
 * Awards first-attempt bonus points to the FirstAtemptEventItem when one of the event's match-3
 * levels is won. A win pays firstAtemptBonus if no loss has been recorded since the last win, and
 * nextAtemptBonus otherwise. A session that ends without a reward being sent records a loss.
 * StartLevel, SendRewardsAfterConvert and EndSession share _afterComplete to tell these cases
 * apart.
 */
using System;
using System.Collections.Generic;

using Products;
using static EventData;

using Match3Engine;

using Facebook.Unity;


using Assets.Scripts.Cutscene;

namespace InGameEvents.FirstAtemptEvent
{
    [NodeGroup("FirstAtempt")]
    public class FirstAtemptMatch3Logic : CoreTaskLogicEventPart
    {
        public int firstAtemptBonus;
        public int nextAtemptBonus;

        protected InGameEvents.FirstAtemptEvent.FirstAtemptEventItem _firstAtemptEventItem;
        [NonSerialized]
        protected bool _afterComplete;

        public override bool IsLogicAvailable()
        {
            return _firstAtemptEventItem.IsActive;
        }

        public override void OnInit()
        {
            _firstAtemptEventItem = (InGameEvents.FirstAtemptEvent.FirstAtemptEventItem)EventItem;
        }

        public override void StartLevel()
        {
            base.StartLevel();
            _afterComplete = false;
            if(MonoSingleton<Match3AnalyiticsController>.HasInstance)
            {
                Match3AnalyiticsController.Instance.additionalEventProgress2 = 0;
            }
        }

        protected int GetBonus()
        {
            // LosingValue 0 selects firstAtemptBonus; any other value selects nextAtemptBonus.
            return _firstAtemptEventItem.LosingValue != 0 ? nextAtemptBonus : firstAtemptBonus;
        }

        public override void CompleteLevel()
        {
            base.CompleteLevel();
        }
        public override void EndSession()
        {
            base.EndSession();
            // No reward was sent during this session, so the attempt is recorded as a loss.
            if (!_afterComplete)
            {
                _firstAtemptEventItem.LosingValue = 1;
            }
        }

        public override void SendRewardsAfterConvert(List<Match3Level.LevelReward> rewards)
        {
            base.SendRewardsAfterConvert(rewards);
            // The bonus is read before LosingValue is cleared below, so it reflects the attempts
            // made before this win.
            _firstAtemptEventItem.AddBonus(GetBonus());
            if(MonoSingleton<Match3AnalyiticsController>.HasInstance)
            {
                Match3AnalyiticsController.Instance.additionalEventProgress2 = GetBonus();
            }
            _afterComplete = true;
            _firstAtemptEventItem.LosingValue = 0;
        }
    }
}
