/*
 * Bank pack element. When its product is set, an icon named after the product key is cloned in as
 * first child, and a matching bank special offer, if any, replaces the price with a discount view.
 * Packs without such an icon are hidden. With an offer, buying goes through the offer's product
 * and only that product's transaction results are passed on.
 */
using System.Linq;

using UnityEngine;

public class UIPack : UIProductBase
{
	public Transform[] icons;

	[SerializeField]
	private UIProductDiscount _productDiscount;

	private StoreSpecialOffer _storeSpecialOffer;

	protected override void OnOriginSet()
	{
		// Icons are matched by object name against Origin.Key.
		if (icons.Any((Transform s) => s.name == Origin.Key))
		{
			InstantiateExtension.InstantiateClone<Transform>(this, icons.FirstOrDefault((Transform s) => s.name == Origin.Key), base.transform, Sibling.SetAsFirstSibling);
			base.OnOriginSet();
			_storeSpecialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetBankSpecialOffer(Origin.Key);
			UpdateDiscount();
		}
		else
		{
			base.gameObject.SetActive(value: false);
		}
	}

	private void UpdateDiscount()
	{
		// Discount view and price text are always shown one at a time.
		StoreSpecialOffer bankSpecialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetBankSpecialOffer(Origin.Key);
		if (bankSpecialOffer != null)
		{
			_productDiscount.gameObject.SetActive(value: true);
			_productDiscount.SetDiscount(bankSpecialOffer);
			priceTextElement.gameObject.SetActive(value: false);
		}
		else
		{
			_productDiscount.gameObject.SetActive(value: false);
			priceTextElement.gameObject.SetActive(value: true);
		}
	}

	public override void OnButtonClick()
	{
		if (_storeSpecialOffer != null)
		{
			Assets.Scripts.Core.EventSystem.EventManager.AddHandler(this);
			IAPProduct product = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(_storeSpecialOffer.GetProductKey());
			MonoSingleton<IapController>.Instance.BuyProductID(product);
		}
		else
		{
			base.OnButtonClick();
		}
	}

	public override void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId, bool test = false)
	{
		if (_storeSpecialOffer != null)
		{
			IAPProduct offerProduct = _storeSpecialOffer.GetIAPProduct();
			// Results for any other product are ignored while an offer is attached.
			if (offerProduct == iapProduct)
			{
				base.ResultTransaction(offerProduct, result, purchaseName, paymentId, test);
			}
		}
		else
		{
			base.ResultTransaction(iapProduct, result, purchaseName, paymentId, test);
		}
	}
}
