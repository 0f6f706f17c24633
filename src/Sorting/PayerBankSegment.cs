/*
 * Segment asset, created from the SpecialEvent segments menu, that adds a list of integer prices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sorting
{
    [CreateAssetMenu(menuName = "SpecialEvent/Segments/PayerBankSegment")]
    public class PayerBankSegment : Segment
    {
        public List<int> pricesToBeRemoved = new List<int>();
    }
}
