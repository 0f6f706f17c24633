/*
 * Compares the days since first launch, taken from the IAP history storage, against
 * daysFromRegistration with the chosen comparer. The value is read fresh on every GetState call,
 * so no Update step is needed.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class DaysFromRegistrationConditionNode : ConditionNode
    {
        [SerializeField] protected int daysFromRegistration;
        [SerializeField] protected ComparerType comparer;

        /// <summary>
        /// These read-only accessors let other code see the serialized settings without changing
        /// them.
        /// </summary>
        public int DaysFromRegistration => daysFromRegistration;
        public ComparerType Comparer => comparer;

        /// <summary>
        /// An unmatched comparer leaves _state at its previous value.
        /// </summary>
        public override bool GetState()
        {
            int value = StorageController.Instance.IAPHistory.GetDaysFromFirstLaunch();

            // For example, with daysFromRegistration 7 and Less, a value of 6 passes and 7 fails.
            switch (comparer)
            {
                case ComparerType.Equal:
                    _state = value == daysFromRegistration;
                    break;
                case ComparerType.Greater:
                    _state = value > daysFromRegistration;
                    break;
                case ComparerType.GreaterEqual:
                    _state = value >= daysFromRegistration;
                    break;
                case ComparerType.Less:
                    _state = value < daysFromRegistration;
                    break;
                case ComparerType.LessEqual:
                    _state = value <= daysFromRegistration;
                    break;
            }

            return base.GetState();
        }
    }
}
