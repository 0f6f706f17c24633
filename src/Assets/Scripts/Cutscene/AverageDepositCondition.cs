/*
 * Pay-segment condition computed live in GetState. It is true only when the average deposit lies
 * strictly between m_Min and m_Max, so a value equal to either bound fails.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("PaySegments")]
    [Serializable]
    public class AverageDepositCondition : ConditionNode
    {
        [UnityEngine.SerializeField] private float m_Min;
        [UnityEngine.SerializeField] private float m_Max;

        public override bool GetState()
        {
            float value = StorageController.Instance.IAPHistory.GetAverageDepositValue();
            return m_Min < value && value < m_Max;
        }
    }
}
