/*
 * Serializable settings for one piggy bank tier: minimum, maximum and start amounts plus the key
 * of the IAP product that sells it, exposed as read-only properties.
 */
using System;
using UnityEngine;

namespace PiggyBank
{
    [Serializable]
    public class Balance
    {
        [SerializeField]
        protected int m_Min;
        [SerializeField]
        protected int m_Max;
        [SerializeField]
        protected int m_StartValue;
        [SerializeField]
        protected string m_IapProductKey;

        public int MinValue => m_Min;
        public int MaxValue => m_Max;
        public int StartValue => m_StartValue;
        public string IapProductKey => m_IapProductKey;
    }
}
