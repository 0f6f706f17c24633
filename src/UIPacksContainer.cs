/*
 * Container of bank packs keyed by product key. The first UpdateContainer adds one pack per
 * special-offer product at the BankBoosters location and activates the object if any were added;
 * later calls only run the base refresh.
 */
using System.Collections.Generic;

using UnityEngine;

public class UIPacksContainer : UIContainer<UIPack, IAPProduct, string>
{
	private bool _initialized;

	protected override string GetKey(IAPProduct origin)
	{
		return origin.Key;
	}

	public override void UpdateContainer()
	{
		if (!_initialized)
		{
			IEnumerable<ISpecialOfferProduct> productsByLocation = MonoSingleton<GameController>.Instance.SpecialOffers.GetProductsByLocation(SpecialOfferLocation.BankBoosters);
			foreach (ISpecialOfferProduct item in productsByLocation)
			{
				base.gameObject.SetActive(value: true);
				Add(item.GetIAPProduct());
			}
			if (Count() > 0)
			{
				base.gameObject.SetActive(value: true);
			}
			_initialized = true;
		}
		base.UpdateContainer();
	}
}
