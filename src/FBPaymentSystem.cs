/*
 * Runs Facebook Canvas payments. Buying opens the Canvas Pay dialog for the product's server URL,
 * reports an error, a cancel or a pending state to the IAP controller, and queues server checks.
 * Products are credited only later, when the server's payment list is passed to
 * CheckPaymentsOnServer. Each completed payment ID is recorded once and credited per item and
 * quantity. The two reporting methods, called in order, then move it from client-consumed to
 * waiting-for-server to server-consumed.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public class FBPaymentSystem : IPaymentSystem
{
	private IapController _iapController;

	/// <summary>
	/// Keyed by payment ID. Entries are only ever added, never removed, and that is what stops a
	/// payment from being credited twice.
	/// </summary>
	private Dictionary<string, FBPayment> _payments = new Dictionary<string, FBPayment>();

	public void InitializePaymentSystem(IapController iapController)
	{
		_iapController = iapController;
		// There is nothing else to set up, so the controller is told at once that the system is
		// ready.
		_iapController.OnPaymentSystemInitialized();
	}

	public bool IsInitialized()
	{
		return _iapController != null;
	}

	public void BuyProduct(IAPProduct iapProduct)
	{
		// Products reach here from the CreateProductBy methods below, which always build
		// FBProduct.
		FBProduct product = iapProduct as FBProduct;
		// Example: FB key gold_1 gives the base URL + v2/fb-products/gold_1?lang= followed by the
		// current language in lower case.
		string url = ConstantsNetwork.GetBaseURL() + "v2/fb-products/" + product.FBKey + "?lang=" + Language.CurrentLanguage().ToString().ToLower();
		_iapController.SendTransaction(iapProduct);
		FB.Canvas.Pay(url, "purchaseitem", 1, null, null, null, null, null, delegate(IPayResult result)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log("PAYMENT ERROR INFO = " + result.Cancelled + " " + (result.Error ?? "null") + " " + result.ErrorCode);
				Debug.Log(result.RawResult);
			}
			// Server checks are queued at 1, 2 and 3 seconds whatever the outcome. This callback
			// never credits the product; that happens only in CheckPaymentsOnServer.
			GameServer.Instance.DelayedCheck(1f);
			GameServer.Instance.DelayedCheck(2f);
			GameServer.Instance.DelayedCheck(3f);
			if (result.Error != null)
			{
				_iapController.OnProductError(iapProduct, iapProduct.Key, string.Empty);
			}
			else if (result.Cancelled)
			{
				_iapController.OnProductCancel(iapProduct, iapProduct.Key, string.Empty);
			}
			else
			{
				// A success only marks the product pending with the Facebook payment ID, and only
				// when one was returned.
				if (result.ResultDictionary.TryGetValue("payment_id", out object value))
				{
					_iapController.OnProductPending(iapProduct, iapProduct.Key, (string)value);
				}
				_iapController.ShowThankForPurchaseWindow();
			}
		});
	}

	public int GetPaymentMethodId()
	{
		return 1;
	}

	/// <summary>
	/// Lazy iterator, so statuses change only as the caller enumerates. Client-consumed entries
	/// become waiting-for-server and are yielded along with those already waiting. An ID the server
	/// has not yet confirmed is therefore reported again on the next call.
	/// </summary>
	public IEnumerable<string> GetConsumedOnClientPaymentIds()
	{
		foreach (KeyValuePair<string, FBPayment> item in _payments)
		{
			FBPayment payment = item.Value;
			if (payment.Status == FBPaymentStatus.ConsumedOnClient || payment.Status == FBPaymentStatus.WaitingForServer)
			{
				payment.Status = FBPaymentStatus.WaitingForServer;
				yield return payment.Id;
			}
		}
	}

	/// <summary>
	/// Marks every waiting entry as consumed on the server. Entries that are still only
	/// client-consumed are left alone, so they must first have been enumerated by
	/// GetConsumedOnClientPaymentIds.
	/// </summary>
	public void OnPaymentsConsumedOnServer()
	{
		foreach (KeyValuePair<string, FBPayment> item in _payments)
		{
			FBPayment payment = item.Value;
			if (payment.Status == FBPaymentStatus.WaitingForServer)
			{
				payment.Status = FBPaymentStatus.ConsumedOnServer;
				if (ResourceManager.GetGeneralSettings().DebugMode)
				{
					Debug.LogWarningFormat("FB payment proccessed on server (id: {0})", payment.Id);
				}
			}
		}
	}

	/// <summary>
	/// Credits completed payments from a typed server response. Example: a new completed payment
	/// with one item of quantity 3 gives three OnProductPurchased calls. A later response with the
	/// same ID is skipped.
	/// </summary>
	public void CheckPaymentsOnServer(CheckResponse.PaymentsData[] paymentsData)
	{
		if (paymentsData == null)
		{
			return;
		}
		if (paymentsData.Length == 0)
		{
			return;
		}
		Debug.Log(paymentsData.Length);
		for (int i = 0; i < paymentsData.Length; i++)
		{
			CheckResponse.PaymentsData payment = paymentsData[i];
			// Only a status of exactly completed goes on. Any other status is skipped without the
			// ID being recorded.
			if (string.Compare(payment.status, "completed") != 0)
			{
				continue;
			}
			string id = payment.id;
			// AddPayment records the ID and returns true only the first time, so an empty or
			// repeated ID is skipped.
			bool added = !string.IsNullOrEmpty(id) && AddPayment(id);
			if (!added)
			{
				continue;
			}
			bool testing = payment.test == 1;
			foreach (CheckResponse.PaymentsData.PaymentItem item in payment.items)
			{
				string productId = GetProductIdFromUrl(item.product);
				// Here the quantity arrives as a string, whereas the JSON overload reads it with
				// AsInt.
				int quantity = int.Parse(item.quantity);
				FBProduct product = _iapController.ProductsStorage.GetFbProductByFBKey(productId);
				if (ResourceManager.GetGeneralSettings().DebugMode)
				{
					Debug.LogWarningFormat("FB payment received (id: {0}, product: {1}, quantity: {2})", productId, product, quantity);
				}
				for (int k = 0; k < quantity; k++)
				{
					OnProductPurchased(product, id, testing);
				}
			}
		}
		// Storage is saved once after the loop, even when every payment was skipped.
		MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll();
	}

	/// <summary>
	/// Same crediting logic as the typed overload, reading each field from SimpleJSON nodes.
	/// </summary>
	public void CheckPaymentsOnServer(JSONArray paymentsData)
	{
		if (paymentsData == null)
		{
			return;
		}
		if (paymentsData.Count == 0)
		{
			return;
		}
		Debug.Log(paymentsData.Count);
		for (int i = 0; i < paymentsData.Count; i++)
		{
			if (string.Compare(paymentsData[i]["status"], "completed") != 0)
			{
				continue;
			}
			string paymentId = paymentsData[i]["id"];
			bool added = !string.IsNullOrEmpty(paymentId) && AddPayment(paymentId);
			if (!added)
			{
				continue;
			}
			bool testing = paymentsData[i]["test"].AsInt == 1;
			JSONArray items = paymentsData[i]["items"].AsArray;
			for (int j = 0; j < items.Count; j++)
			{
				string productId = GetProductIdFromUrl(items[j]["product"]);
				int quantity = items[j]["quantity"].AsInt;
				FBProduct product = _iapController.ProductsStorage.GetFbProductByFBKey(productId);
				if (ResourceManager.GetGeneralSettings().DebugMode)
				{
					Debug.LogWarningFormat("FB payment received (id: {0}, product: {1}, quantity: {2})", productId, product, quantity);
				}
				for (int k = 0; k < quantity; k++)
				{
					OnProductPurchased(product, paymentId, testing);
				}
			}
		}
		MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll();
	}

	private void OnProductPurchased(IAPProduct iapProduct, string paymentId, bool testing)
	{
		// Every credited unit is authorized with the controller. Purchase and app events are
		// logged to Facebook only when the payment is not a test.
		_iapController.OnProductAuthorized(iapProduct, iapProduct.Key, paymentId, testing);
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("fb_level", MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Match3Level);
		eventData.Add("itemId", iapProduct.Key);
		if (!testing)
		{
			FB.LogPurchase(iapProduct.PriceUSD, "USD", eventData);
			try
			{
				// The event name ends with the key's last character: key coins_3 gives
				// purchased_coint_pack_3. An empty key makes Substring throw, and the empty catch
				// swallows that.
				string packIndex = iapProduct.Key.Substring(iapProduct.Key.Length - 1, 1);
				string logEvent = "purchased_coint_pack_" + packIndex;
				Dictionary<string, object> parameters = eventData;
				FB.LogAppEvent(logEvent, null, parameters);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Example: a/b/gold_1.html?x=1 loses the query, then .html, and the last path segment gold_1
	/// is returned.
	/// </summary>
	private string GetProductIdFromUrl(string url)
	{
		url = url.Split('?')[0];
		url = url.Replace(".html", string.Empty);
		string[] parts = url.Split('/');
		return parts[parts.Length - 1];
	}

	public bool IsRestorePurchasesRequired()
	{
		return false;
	}

	public void RestorePurchases()
	{
	}

	public IAPProduct CreateProductByStoreData(IAPProductData data)
	{
		return new FBProduct(data);
	}

	public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct)
	{
		return new FBProduct(specialOfferProduct);
	}

	private bool AddPayment(string id)
	{
		if (!_payments.ContainsKey(id))
		{
			_payments.Add(id, new FBPayment(id));
			// New IDs start as ConsumedOnClient, which is the state GetConsumedOnClientPaymentIds
			// picks up.
			_payments[id].Status = FBPaymentStatus.ConsumedOnClient;
			return true;
		}
		return false;
	}
}
