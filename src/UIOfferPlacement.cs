/*
 * Shows a special offer each time a parent window opens. If the payment system initializes, the
 * highest-priority offer for this location is shown through its scriptable object and its popup is
 * remembered. That popup is then closed as accepted when the window closes.
 */
using UnityEngine;

public class UIOfferPlacement : MonoBehaviour
{
	public SpecialOfferLocation location;

	public UIBaseWindow window;

	private UIBaseSpecialOfferPopup offerPopup;

	private void Awake()
	{
		window.OnWindowOpen += OnParrentWindowOpen;
		window.OnWindowClosed += OnParrenWindowClose;
		// Also run at Awake, not only on later open events.
		OnParrentWindowOpen();
	}

	private void OnParrentWindowOpen()
	{
		if (!MonoSingleton<IapController>.Instance.TryInitializePaymentSystem())
		{
			return;
		}
		SpecialOffer offerWithHighestPriority = MonoSingleton<GameController>.Instance.SpecialOffers.GetOfferWithHighestPriority(location);
		if (offerWithHighestPriority != null)
		{
			SpecialOfferSO specialOfferSO = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(offerWithHighestPriority);
			if (specialOfferSO != null)
			{
				offerPopup = specialOfferSO.GetSpecialOfferPopup(offerWithHighestPriority);
				specialOfferSO.ShowPopup(offerWithHighestPriority);
			}
		}
	}

	private void OnParrenWindowClose()
	{
		if (offerPopup != null && window != null)
		{
			offerPopup.ClosePopupAccepted();
			offerPopup = null;
		}
	}

	private void OnDestroy()
	{
		if (window != null)
		{
			window.OnWindowOpen -= OnParrentWindowOpen;
			window.OnWindowClosed -= OnParrenWindowClose;
		}
	}
}
