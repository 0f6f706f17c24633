/*
 * Adjusts chip spawn weights once at level start when the player has failed enough times for the
 * level's balance value. StartLevel checks UnnormalizeLevel, then walks the main task targets in
 * order and asks GetPattern for each target id's pattern; GetNewPattern builds the patterns and
 * _cachedPaternlist keeps them by id. The first pattern whose Match returns a solution runs it and
 * ends the walk; if none does, the pattern for the default target -1 is tried.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Level;
using Match3Engine.Analyzing.Commands;
using Match3Engine.Analyzing.Patterns;

namespace Match3Engine.Analyzing
{
    public class Analyzer : LevelMiniLogic
    {
        //Paternlist
        private FieldAssistant _field;
        /// <summary>
        /// Only non-null patterns are stored, so an unknown id is rebuilt, and found null again, on
        /// each lookup.
        /// </summary>
        private Dictionary<int, IPattern<ISolution>> _cachedPaternlist;

        //TargetIds
        private readonly int _defaultTarget = -1;
        private readonly int _appleId = 1;
        private readonly int _bilberryId = 2;
        private readonly int _cherryId;
        private readonly int _lemonId = 3;
        private readonly int _grapeId = 4;
        private readonly int _raspberryId = 5;
        private readonly int _waterId = 10;
        private readonly int _bombR0Id = 21;
        private readonly int _bombR1Id = 22;
        private readonly int _bombR2Id = 23;
        private readonly int _bombR3Id = 24;

        public Analyzer() { }

        private void Awake()
        {
            // _complete is set true here and again after each base Initialize and ResetAll call,
            // so it is true whatever the base calls left.
            _complete = true;
            _cachedPaternlist = new Dictionary<int, IPattern<ISolution>>();
        }

        private void OnDestroy()
        {
            _cachedPaternlist.Clear();
        }

        //Abstract class methods////////////////////////////////////////////////
        public override void Initialize(FieldData fd)
        {
            base.Initialize(fd);
            _complete = true;
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _complete = true;
        }

        //Analyzer methods//////////////////////////////////////////////////////
        public void StartLevel()
        {
            if (this.UnnormalizeLevel())
            {
                // The session logic must be a CollectLevelLogic, because the task list comes from
                // it.
                var collectLevelLogic = SessionAssistant.logic as CollectLevelLogic;
                var mainTaskList = collectLevelLogic.GetMainTaskList();
                bool isHeuristicsFull = false;

                // The loop stops at the first target whose solution ran, and the default runs only
                // if none did, so at most one correction is applied per call.
                for (int i = 0; i < mainTaskList.Count && !isHeuristicsFull; i++)
                    isHeuristicsFull = this.AnalizeTarget(mainTaskList[i].TargetId);

                if (!isHeuristicsFull)
                    this.AnalizeTarget(_defaultTarget);
            }
        }

        //Private methods///////////////////////////////////////////////////////
        private bool AnalizeTarget(int targetId)
        {
            bool isHeuristicsFull;
            var pattern = GetPattern(targetId);

            if (pattern != null)
            {
                // A null Match result means the pattern does not apply; a non-null solution runs
                // at once and counts as success.
                var solution = pattern.Match();

                if (solution != null)
                {
                    solution.Do();
                    isHeuristicsFull = true;
                }
                else
                    isHeuristicsFull = false;
            }
            else
                isHeuristicsFull = false;

            return isHeuristicsFull;
        }

        //Paternlist
        private IPattern<ISolution> GetPattern(int targetId)
        {
            IPattern<ISolution> pattern;

            if (_cachedPaternlist.ContainsKey(targetId))
                pattern = _cachedPaternlist[targetId];
            else
            {
                pattern = GetNewPattern(targetId);
                
                if (pattern != null)
                    _cachedPaternlist.Add(targetId, pattern);
            }

            return pattern;
        }
        private IPattern<ISolution> GetNewPattern(int targetId)
        {
            IPattern<ISolution> pattern;

            // Fruit and water ids get a pattern that multiplies their weight by 1.5 when the
            // chipset holds that chip; the four bomb ids share the bomb pattern; -1 gets the
            // minimum-weight pattern; any other id gets null.
            if (targetId == _cherryId)
                pattern = new CorrectBerryWeightPattern(_cherryId, new CorrectBerryWeightCommand(_cherryId, 1.5f));
            else if (targetId == _appleId)
                pattern = new CorrectBerryWeightPattern(_appleId, new CorrectBerryWeightCommand(_appleId, 1.5f));
            else if (targetId == _bilberryId)
                pattern = new CorrectBerryWeightPattern(_bilberryId, new CorrectBerryWeightCommand(_bilberryId, 1.5f));
            else if (targetId == _lemonId)
                pattern = new CorrectBerryWeightPattern(_lemonId, new CorrectBerryWeightCommand(_lemonId, 1.5f));
            else if (targetId == _grapeId)
                pattern = new CorrectBerryWeightPattern(_grapeId, new CorrectBerryWeightCommand(_grapeId, 1.5f));
            else if (targetId == _raspberryId)
                pattern = new CorrectBerryWeightPattern(_raspberryId, new CorrectBerryWeightCommand(_raspberryId, 1.5f));
            else if (targetId == _waterId)
                pattern = new CorrectBerryWeightPattern(_waterId, new CorrectBerryWeightCommand(_waterId, 1.5f));
            else if (targetId == _bombR0Id)
                pattern = new CorrectBombWeightPattern();
            else if (targetId == _bombR1Id)
                pattern = new CorrectBombWeightPattern();
            else if (targetId == _bombR2Id)
                pattern = new CorrectBombWeightPattern();
            else if (targetId == _bombR3Id)
                pattern = new CorrectBombWeightPattern();
            else if (targetId == _defaultTarget)
                pattern = new CorrectBerryMinWeightPattern();
            else
                pattern = null;

            return pattern;
        }

        private bool UnnormalizeLevel()
        {
            int failCount = MonoSingleton<GameController>.Instance.GetMatch3Fails();
            int currentTrend = LevelLoadController.currLevelBalance.d;
            int expected = this.Expected(currentTrend);
            // True only for a positive threshold that the fail count has reached: balance 60 gives
            // 2, so 2 or more fails start the analysis.
            return 0 < expected && expected <= failCount;
        }

        private int Expected(int current)
        {
            int expected;

            // Maps the balance value to a fail threshold. Values of 80 and up give 8, 75 to 79
            // give 3, 1 to 50 give 1, and 51 to 65 give 2. Values from 66 to 74, and 0 or below,
            // give -1, which turns the analysis off.
            if (0 < current)
            {
                if (80 < current)
                    expected = 8;
                else if (current >= 80)
                    expected = 8;
                else if (current >= 75)
                    expected = 3;
                else if (current <= 50)
                    expected = 1;
                else if(current <= 65)
                    expected = 2;
                else
                    expected = -1;
            }
            else
                expected = -1;

            return expected;
        }
    }
}
