/*
 * Segment asset holding a coin multiplier and the Balance tiers, listed in the same order as the
 * event's buy parts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PiggyBank
{
    [CreateAssetMenu(menuName = "SpecialEvent/Segments/PiggyBankSegment")]
    public class PiggyBankSegment : Segment
    {
        [SerializeField]
        protected int m_Multipler;
        
        public List<Balance> balance = new List<Balance>();

        public int Multipler => m_Multipler;
    }
}
