/*
 * Pay-segment condition computed live in GetState: true when the largest deposit lies strictly
 * inside (m_Min, m_Max). With bounds 5 and 20, a value of 5 fails.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("PaySegments")]
    public class MaxDepositCondition : ConditionNode
    {
        [UnityEngine.SerializeField] private float m_Min;
        [UnityEngine.SerializeField] private float m_Max;

        public override bool GetState()
        {
            float value = StorageController.Instance.IAPHistory.MaxDepositValue;
            return m_Min < value && value < m_Max;
        }
    }
}
