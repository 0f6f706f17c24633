/*
 * Pay-segment condition computed live in GetState: true when the last deposit lies strictly
 * between m_Min and m_Max. With bounds 0 and 10, a deposit of 10 fails.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("PaySegments")]
    public class LastDepositCondition : ConditionNode
    {
        [UnityEngine.SerializeField] private float m_Min;
        [UnityEngine.SerializeField] private float m_Max;

        public override bool GetState()
        {
            float value = StorageController.Instance.IAPHistory.LastDepositValue;
            return m_Min < value && value < m_Max;
        }
    }
}
