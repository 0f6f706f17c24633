/*
 * Offer asset data whose per-pack entries fall back to the first for indexes past the end.
 */
using UnityEngine;

public class CombinedSpecialOfferSO : SpecialOfferSO
{
	public SpecialOfferSO GetPackSO(int index)
	{
		if (index < this.packs.Length)
		{
			return this.packs[index];
		}
		return this.packs[0];
	}

	public SpecialOfferSO[] packs;
}
