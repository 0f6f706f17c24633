/*
 * Compares the stored count of one booster type with a configured amount, using the chosen
 * comparer. The result is recomputed on every GetState call, so Update need not run first.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class BoosterAmountConditionNode : ConditionNode
    {
        [SerializeField]
        protected BoosterType boosterType;
        
        [SerializeField]
        protected int boosterAmount;
        
        [SerializeField] protected ComparerType comparer;
        
        public ComparerType Comparer => comparer;
        
        public override bool GetState()
        {
            // Booster counts are indexed by the enum's integer value, so boosterType must map to a
            // valid index of the stored boosters.
            int value = StorageController.Instance.Progress.Boosters[(int) boosterType];
            // A comparer outside these five cases leaves _state as it was, and base.GetState then
            // returns that earlier value. Example: stored 3, amount 2 and GreaterEqual give true.
            switch (comparer)
            {
                case ComparerType.Equal:
                    _state = value == boosterAmount;
                    break;
                case ComparerType.Greater:
                    _state = value > boosterAmount;
                    break;
                case ComparerType.GreaterEqual:
                    _state = value >= boosterAmount;
                    break;
                case ComparerType.Less:
                    _state = value < boosterAmount;
                    break;
                case ComparerType.LessEqual:
                    _state = value <= boosterAmount;
                    break;
            }

            return base.GetState();
        }
    }
}
