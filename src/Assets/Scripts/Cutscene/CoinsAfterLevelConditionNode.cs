/*
 * Compares a match-3 coin count against coinsAmount with the chosen comparer. It reads
 * CoinsAfterConvert from the session's StandardTaskLogic afresh on every GetState call, not in
 * Update.
 */
using System;
using Match3Engine;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class CoinsAfterLevelConditionNode : ConditionNode
    {
        [SerializeField] protected int coinsAmount;
        [SerializeField] protected ComparerType comparer;
        
        public ComparerType Comparer => comparer;

        /// <summary>
        /// Reads the coins from the first StandardTaskLogic in the session. An unmatched comparer
        /// leaves _state unchanged.
        /// </summary>
        public override bool GetState()
        {
            // Precondition: SessionAssistant.taskLogic must hold a StandardTaskLogic when this
            // runs, because the result is used on the next line without a null check.
            var taskLogic = SessionAssistant.taskLogic.Find(x => x is StandardTaskLogic) as StandardTaskLogic;
            int value = taskLogic.CoinsAfterConvert;

            // For example, with coinsAmount 100 and GreaterEqual, 100 coins passes and 99 fails.
            switch (comparer)
            {
                case ComparerType.Equal:
                    _state = value == coinsAmount;
                    break;
                case ComparerType.Greater:
                    _state = value > coinsAmount;
                    break;
                case ComparerType.GreaterEqual:
                    _state = value >= coinsAmount;
                    break;
                case ComparerType.Less:
                    _state = value < coinsAmount;
                    break;
                case ComparerType.LessEqual:
                    _state = value <= coinsAmount;
                    break;
            }

            return base.GetState();
        }
    }
}
