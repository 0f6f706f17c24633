/*
 * Connects Unity IAP to the game's IapController. It registers every IAPMobileProduct from the
 * controller's storage with the store, links the store Products to them once initialization
 * succeeds, and starts purchases. Completed store transactions arrive in ProcessPurchase, become a
 * DepositDTO built from the payload and platform name that the subclass supplies, and are queued.
 * Queued items are validated with the game server one at a time, guarded by _isValidatingNow. A
 * success confirms the pending store purchase, an error requeues the item and a failure refuses
 * it. The store controller and extension provider are static, so every instance shares the same
 * initialization state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public abstract class MobileStorePaymentSystem : IPaymentSystem, IStoreListener
{
	/// <summary>
	/// Starts validating the oldest queued item unless a server validation is still running, and
	/// does nothing when the queue is empty. It is called after each enqueue in ProcessPurchase and
	/// after each successful validation, so the queue drains one item per server reply.
	/// </summary>
	public void ValidateNext()
	{
		if (this._isValidatingNow)
		{
			return;
		}
		if (this._pendingItems.Count > 0)
		{
			IAPPendingItem item = this._pendingItems.Dequeue();
			this.ValidatePendingItem(item);
		}
	}

	/// <summary>
	/// Must be called before any purchase. It stores the controller that every callback below uses
	/// and starts asynchronous store initialization, which ends in OnInitialized or
	/// OnInitializeFailed on this object. Products that are not IAPMobileProduct are skipped.
	/// </summary>
	public void InitializePaymentSystem(IapController iapController)
	{
		this._iapController = iapController;
		ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(), new IPurchasingModule[0]);
		foreach (IAPProduct iapproduct in this._iapController.ProductsStorage.GetProducts())
		{
			IAPMobileProduct iapmobileProduct = iapproduct as IAPMobileProduct;
			if (iapmobileProduct != null)
			{
				// Each product is registered under its Key, with the IOS id for the Apple store
				// and the GP id used for both Google Play and Amazon.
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
					},
					{
						iapmobileProduct.GPKey,
						new string[]
						{
							"AmazonApps"
						}
					}
				});
			}
		}
		UnityPurchasing.Initialize(this, configurationBuilder);
	}

	public bool IsInitialized()
	{
		// True only after OnInitialized has stored both static references. Until then BuyProduct
		// and RestorePurchases only log.
		return MobileStorePaymentSystem._mStoreController != null && MobileStorePaymentSystem._mStoreExtensionProvider != null;
	}

	public void BuyProduct(IAPProduct iapProduct)
	{
		// Looks up the store product by the IAPProduct's Key. An uninitialized store or an unknown
		// or unavailable product only produces a log, and any exception is caught and logged
		// rather than rethrown.
		string key = iapProduct.Key;
		try
		{
			if (this.IsInitialized())
			{
				Product product = MobileStorePaymentSystem._mStoreController.products.WithID(key);
				if (product != null && product.availableToPurchase)
				{
					// The wait overlay opened here is closed by OnPurchaseFailed or by the server
					// validation callback.
					UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow("WaitBackground");
					window.OpenWindow();
					Debug.LogFormat("Purchasing product asychronously: '{0}'", new object[]
					{
						product.definition.id
					});
					// The transaction is reported to the controller before the store purchase
					// begins.
					this._iapController.SendTransaction(iapProduct);
					MobileStorePaymentSystem._mStoreController.InitiatePurchase(product);
				}
				else
				{
					Debug.LogFormat("BuyProductID: {0} FAIL. Not purchasing product, either is not found or is not available for purchase", new object[]
					{
						key
					});
				}
			}
			else
			{
				Debug.LogFormat("BuyProductID {0} FAIL. Not initialized.", new object[]
				{
					key
				});
			}
		}
		catch (Exception arg)
		{
			Debug.LogFormat("BuyProductID: {0} FAIL. Exception during purchase.{1}", new object[]
			{
				key,
				arg
			});
		}
	}

	public bool IsRestorePurchasesRequired()
	{
		// Always false for this payment system.
		return false;
	}

	public void RestorePurchases()
	{
		if (!this.IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		// Restoring is attempted only on iPhone and macOS players, through the Apple extension,
		// and other platforms log and return. The callback closes the wait overlay whatever the
		// result.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow("WaitBackground");
			window.OpenWindow();
			Debug.Log("RestorePurchases started ...");
			IAppleExtensions extension = MobileStorePaymentSystem._mStoreExtensionProvider.GetExtension<IAppleExtensions>();
			extension.RestoreTransactions(delegate(bool result)
			{
				window.CloseWindow();
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
			return;
		}
		Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
	}

	/// <summary>
	/// Both factories build IAPMobileProduct, the only product type that InitializePaymentSystem
	/// registers.
	/// </summary>
	public IAPProduct CreateProductByStoreData(IAPProductData data)
	{
		return new IAPMobileProduct(data);
	}

	public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct)
	{
		return new IAPMobileProduct(specialOfferProduct);
	}

	/// <summary>
	/// Stores the controller and extensions in the static fields that IsInitialized checks. It then
	/// attaches each purchasable store Product to the storage item whose key equals the product id,
	/// and finally tells the controller that initialization has finished.
	/// </summary>
	public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("OnInitialized: PASS");
		}
		MobileStorePaymentSystem._mStoreController = controller;
		MobileStorePaymentSystem._mStoreExtensionProvider = extensions;
		foreach (Product product in controller.products.all)
		{
			if (product.availableToPurchase)
			{
				string id = product.definition.id;
				IAPMobileProduct iapmobileProduct = this._iapController.ProductsStorage.GetItemByProductKey(id) as IAPMobileProduct;
				if (iapmobileProduct != null)
				{
					iapmobileProduct.MobileProductData = product;
				}
			}
		}
		this._iapController.OnPaymentSystemInitialized();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Only logs, so IsInitialized stays false and later purchase calls only log as well.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// Closes the wait overlay, then reports a user cancellation as a cancel and every other
		// reason as an error.
		UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow("WaitBackground");
		window.CloseWindow();
		IAPProduct itemByProductKey = this._iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
		if (failureReason == PurchaseFailureReason.UserCancelled)
		{
			this._iapController.OnProductCancel(itemByProductKey, product.definition.id, string.Empty);
		}
		else
		{
			this._iapController.OnProductError(itemByProductKey, product.definition.id, string.Empty);
		}
		Debug.LogFormat("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", new object[]
		{
			product.definition.storeSpecificId,
			failureReason
		});
	}

	public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// A receipt seen before returns Pending without being queued again, so a repeated store
		// callback is validated only once.
		string receipt = args.purchasedProduct.receipt;
		if (this.receivedReceipts.Contains(receipt))
		{
			return PurchaseProcessingResult.Pending;
		}
		this.receivedReceipts.Add(args.purchasedProduct.receipt);
		string payload = this.GetPayload(args.purchasedProduct.receipt);
		// When GetPayload yields null, the transaction is completed at once, with no server
		// validation and no reward call.
		if (payload == null)
		{
			Debug.LogErrorFormat("Purchase invalid. The client tries to deceive or something does wrong", new object[0]);
			return PurchaseProcessingResult.Complete;
		}
		DepositDTO depositData = this.CreateDepositDTO(args.purchasedProduct, payload);
		this._pendingItems.Enqueue(new IAPPendingItem
		{
			Product = args.purchasedProduct,
			Payload = payload,
			DepositData = depositData
		});
		this.ValidateNext();
		// The pending notification is sent only when the store supplied a transaction id.
		if (!string.IsNullOrEmpty(args.purchasedProduct.transactionID))
		{
			IAPProduct itemByProductKey = this._iapController.ProductsStorage.GetItemByProductKey(args.purchasedProduct.definition.id);
			this._iapController.OnProductPending(itemByProductKey, args.purchasedProduct.definition.id, args.purchasedProduct.transactionID);
		}
		// Pending keeps the store transaction open until ConfirmPurchase confirms it after server
		// validation.
		return PurchaseProcessingResult.Pending;
	}

	/// <summary>
	/// Builds the server request. gold is the storage item's total coin value, or 0 when the
	/// product is not in storage, and amount converts the store's localized decimal price to a
	/// float, so 4.99 becomes 4.99f.
	/// </summary>
	protected DepositDTO CreateDepositDTO(Product product, string payload)
	{
		IAPProduct itemByProductKey = this._iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
		return new DepositDTO
		{
			platform = this.GetPlatformName(),
			receipt = payload,
			gold = ((itemByProductKey == null) ? 0 : itemByProductKey.GetTotalCoinsValue()),
			iso = product.metadata.isoCurrencyCode,
			amount = Convert.ToSingle(product.metadata.localizedPrice),
			clientTime = DateTimeUtils.GetCurrentTimeInMs()
		};
	}

	/// <summary>
	/// When the product is missing from storage this only logs, and the store purchase stays
	/// pending. Otherwise the controller is told the product is authorized before the purchase is
	/// confirmed with the store. test marks a success from the test server.
	/// </summary>
	protected void ConfirmPurchase(Product product, bool test = false)
	{
		IAPProduct itemByProductKey = this._iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
		if (itemByProductKey == null)
		{
			Debug.Log("There is no product in productStorage: " + product.definition.storeSpecificId);
			return;
		}
		this._iapController.OnProductAuthorized(itemByProductKey, product.definition.id, product.transactionID, test);
		MobileStorePaymentSystem._mStoreController.ConfirmPendingPurchase(product);
	}

	/// <summary>
	/// Reports the refusal without confirming the store purchase and without calling ValidateNext.
	/// Items still queued wait for the next ValidateNext call.
	/// </summary>
	private void RefusePurchase(Product product)
	{
		IAPProduct itemByProductKey = this._iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
		this._iapController.OnProductRefuse(itemByProductKey, product.definition.id, product.transactionID);
	}

	private void ValidatePendingItem(IAPPendingItem item)
	{
		// The busy flag is set before the server call. The callback clears it and closes the wait
		// overlay before acting on the result.
		this._isValidatingNow = true;
		GameServer.Instance.ValidatePurchase(item.DepositData, delegate(ValidationResult res)
		{
			this._isValidatingNow = false;
			UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow("WaitBackground");
			window.CloseWindow();
			switch (res)
			{
			case ValidationResult.Success:
			case ValidationResult.SuccessTest:
				this.ConfirmPurchase(item.Product, res == ValidationResult.SuccessTest);
				this.ValidateNext();
				break;
			case ValidationResult.Error:
				// The item goes back to the end of the queue and is retried the next time
				// ValidateNext runs, not immediately.
				this._pendingItems.Enqueue(item);
				break;
			case ValidationResult.Failed:
				this.RefusePurchase(item.Product);
				break;
			}
		});
	}

	/// <summary>
	/// Subclasses extract the server payload from the raw receipt, and a null return marks the
	/// purchase invalid in ProcessPurchase.
	/// </summary>
	protected abstract string GetPayload(string receiptString);

	protected abstract string GetPlatformName();

	public abstract int GetPaymentMethodId();

	/// <summary>
	/// Static, so all instances share it, and it is set only in OnInitialized.
	/// </summary>
	protected static IStoreController _mStoreController;

	protected static IExtensionProvider _mStoreExtensionProvider;

	protected bool _isProductsInitialized;

	protected IapController _iapController;

	protected Dictionary<string, Product> _mobileProducts = new Dictionary<string, Product>();

	protected Queue<IAPPendingItem> _pendingItems = new Queue<IAPPendingItem>();

	/// <summary>
	/// Receipts that have already passed through ProcessPurchase. The list only grows.
	/// </summary>
	private List<string> receivedReceipts = new List<string>();

	protected bool _isPurchasesRestored;

	protected bool _isValidatingNow;
}
