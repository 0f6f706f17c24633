/*
 * Amazon variant of the mobile store payment flow, where the raw receipt string is used as the
 * payload unchanged.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class AmazonStorePaymentSystem : MobileStorePaymentSystem
{
	protected override string GetPayload(string receiptString)
	{
		return receiptString;
	}

	public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Hides the waiting overlay and confirms, then reports Complete so Unity IAP finishes the
		// transaction at once.
		UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow("WaitBackground");
		window.CloseWindow();
		ConfirmPurchase(args.purchasedProduct, true);
		return PurchaseProcessingResult.Complete;
	}

	protected override string GetPlatformName()
	{
		return "amazon";
	}

	public override int GetPaymentMethodId()
	{
		return 9;
	}
}
