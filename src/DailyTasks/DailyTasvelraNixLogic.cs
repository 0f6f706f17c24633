/*
 * Base class for daily-task counters. Subclasses call IncrementProgress, which either updates the
 * task's Progress at once or, when _addOnLevelCompleteOnly is set, holds the count until
 * CompleteLevel.
 */
using System;
using Assets.Scripts.Cutscene;
using InGameEvents;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Match3Engine.Explosions;
using UnityEngine;

namespace DailyTasks
{
    public abstract class DailyTasvelraNixLogic : CoreTaskLogicEventPart
    {
        protected DailyTaskSubEventItem eventItem;
        [SerializeField] private bool _addOnLevelCompleteOnly;

        public override void OnInit()
        {
            eventItem = (DailyTaskSubEventItem) EventItem;
        }

        public override void StartLevel()
        {
            base.StartLevel();

            // The pending count is reset at every level start, so increments from a level that
            // never reached CompleteLevel are dropped.
            eventItem.ProgressBeforeLevel = eventItem.Progress;
            _addProgress = 0;
        }

        public override void CompleteLevel()
        {
            base.CompleteLevel();

            int progress = eventItem.Progress + _addProgress;
            _addProgress = 0;
            // Example: Progress 8, MaxProgress 10 and 4 pending give 10.
            eventItem.Progress = Mathf.Min(progress, eventItem.MaxProgress);
        }

        private int _addProgress;
        protected void IncrementProgress()
        {
            if (_addOnLevelCompleteOnly)
            {
                _addProgress++;
            }
            else
            {
                eventItem.Progress += 1;
            }
        }
    }
}
