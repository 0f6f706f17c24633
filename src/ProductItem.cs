/*
 * Pairs local store product data with the Unity IAP Product, which is set later through the
 * write-only MobileProductData. GetPrice and GetCurrency read that Product's metadata, so it must
 * be set first.
 */
using UnityEngine.Purchasing;

public class ProductItem
{
	public ProductItem(StoreProductData localProductData)
	{
		this._localProductData = localProductData;
	}

	public Product MobileProductData
	{
		set
		{
			this._mobileProductData = value;
		}
	}

	public StoreProductData LocalProductData
	{
		get
		{
			return this._localProductData;
		}
	}

	public string GetPrice()
	{
		return this._mobileProductData.metadata.localizedPrice.ToString();
	}

	public string GetCurrency()
	{
		return this._mobileProductData.metadata.isoCurrencyCode;
	}

	private Product _mobileProductData;

	private StoreProductData _localProductData;
}
