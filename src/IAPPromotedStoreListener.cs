/*
 * Runs a separate Unity IAP initialization for every product in the resource product data and
 * holds on to the purchases the store reports instead of completing them. The constructor builds
 * the product list, registers each product's Apple and Google Play ids, and starts initialization
 * with this object as the listener. OnInitialized then attaches each purchasable store Product to
 * the entry with the same key. ProcessPurchase logs the purchase, adds it to cachedPromotedIAPs
 * and returns Pending, so the store transaction stays open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class IAPPromotedStoreListener : IStoreListener
{
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Keeps the controller and the Apple extension. Store products that have no entry with the
		// same key are ignored.
		this.m_controller = controller;
		this.m_extension = extensions.GetExtension<IAppleExtensions>();
		foreach (Product product in this.m_controller.products.all)
		{
			if (product.availableToPurchase)
			{
				string key = product.definition.id;
				IAPMobileProduct iapmobileProduct = this.promotedMobileIAPs.Find((IAPMobileProduct x) => x.Key == key);
				if (iapmobileProduct != null)
				{
					iapmobileProduct.MobileProductData = product;
				}
			}
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log(error);
	}

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
		Debug.Log("FAILED reason: " + p.ToString());
		Debug.Log("ID: " + i.definition.id);
		Debug.Log("Key: " + i.definition.storeSpecificId);
		Debug.Log("Type: " + i.definition.type);
	}

	/// <summary>
	/// Returning Pending leaves the transaction unconfirmed, and nothing in this class confirms it
	/// later.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Debug.Log("===================================");
		Debug.Log("PURCHASING....");
		Debug.Log("ID: " + e.purchasedProduct.definition.storeSpecificId);
		Debug.Log("Key: " + e.purchasedProduct.definition.id);
		Debug.Log("Type: " + e.purchasedProduct.definition.type);
		Debug.Log("===================================");
		this.cachedPromotedIAPs.Add(e.purchasedProduct);
		return PurchaseProcessingResult.Pending;
	}

	public IAPPromotedStoreListener()
	{
		// ReadPromoted runs first so that the products exist before they are registered. The field
		// initializer has already created the list by this point.
		this.ReadPromoted();
		ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(), new IPurchasingModule[0]);
		foreach (IAPMobileProduct iapmobileProduct in this.promotedMobileIAPs)
		{
			configurationBuilder.AddProduct(iapmobileProduct.Key, iapmobileProduct.ProductType, new IDs
			{
				{
					iapmobileProduct.IOSKey,
					new string[]
					{
						"AppleAppStore"
					}
				},
				{
					iapmobileProduct.GPKey,
					new string[]
					{
						"GooglePlay"
					}
				}
			});
		}
		UnityPurchasing.Initialize(this, configurationBuilder);
	}

	private void ReadPromoted()
	{
		foreach (IAPProductData data in ResourceManager.GetProductData().productsData)
		{
			IAPMobileProduct iapmobileProduct = this.CreateProductByStoreData(data) as IAPMobileProduct;
			if (iapmobileProduct != null)
			{
				this.promotedMobileIAPs.Add(iapmobileProduct);
			}
		}
	}

	private IAPProduct CreateProductByStoreData(IAPProductData data)
	{
		return new IAPMobileProduct(data);
	}

	private IStoreController m_controller;

	private IAppleExtensions m_extension;

	/// <summary>
	/// Filled by ProcessPurchase and never cleared in this class.
	/// </summary>
	public List<Product> cachedPromotedIAPs = new List<Product>();

	private List<IAPMobileProduct> promotedMobileIAPs = new List<IAPMobileProduct>();
}
