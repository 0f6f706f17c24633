/*
 * Reorders shop elements for the active payer bank segment. SortElements takes the first active
 * segment when segments exist. It then moves every element whose Amount appears in that segment's
 * pricesToBeRemoved to the end of the same list, keeping their relative order. When there is no
 * segment, the list is returned untouched.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sorting
{
	public class SortingController : MonoBehaviour
	{
		public List<T> SortElements<T>(List<T> packsList) where T : IShopElement
		{
			if (this._segments != null && this._segments.Count > 0)
			{
				// When the segment list is empty, this is skipped and the segment chosen in an
				// earlier call stays in use.
				this._currentBankSegment = this._segments.FirstOrDefault(delegate(PayerBankSegment seg)
				{
					return seg.IsActive();
				});
			}
			if (this._currentBankSegment == null)
			{
				return packsList;
			}
			int count = packsList.Count;
			for (int i = 0; i < count; i++)
			{
				for (int j = 0; j < this._currentBankSegment.pricesToBeRemoved.Count; j++)
				{
					if (packsList[i].Amount == this._currentBankSegment.pricesToBeRemoved[j])
					{
						int index = i;
						T t = packsList[index];
						// A pack with amount 4000 is never moved, even when its price is listed.
						if (t.Amount == 4000 && packsList[index].IsPack)
						{
							break;
						}
						// After the removal the next element shifts to index i, which is then
						// compared against all prices again.
						packsList.RemoveAt(index);
						packsList.Add(t);
						// Example: amounts 100, 500, 1000 with 500 listed become 100, 1000, 500,
						// and count drops to 2 so the moved 500 is not checked again.
						count--;
						i--;
						break;
					}
				}
			}
			return packsList;
		}

		private PayerBankSegment _currentBankSegment;

		[SerializeField]
		private List<PayerBankSegment> _segments = new List<PayerBankSegment>();
	}
}
