/*
 * Buy button for an in-game event's IAP part. On enable it shows the product's price and currency.
 * On click it starts the purchase and disables the button until the purchase callback enables it
 * again, whatever the result.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class UIBuyEventIap : MonoBehaviour
{
    public UIEventWindow eventWindow;
    public Button buttonRotate;
    public TextMeshProUGUI priceText;

    [System.NonSerialized]
    InGameEvents.BuyIapEventPart iapPart;

    protected InGameEvents.BuyIapEventPart IapPart
    {
        get
        {
            // The part is looked up from the event window's item on first access and then cached;
            // a null result is looked up again on the next access.
            if (iapPart == null)
            {
                iapPart = eventWindow.Item.GetPart<InGameEvents.BuyIapEventPart>();
            }
            return this.iapPart;
        }
    }

    public virtual void OnEnable()
    {
        if (IapPart && priceText!= null)
        {
            priceText.text = string.Format("{0} {1}", iapPart.IapProduct.GetPrice(), iapPart.IapProduct.GetCurrency());
        }
    }

    public virtual void OnBuyClick()
    {
        if (IapPart)
        {
            iapPart.BuyIapProduct(OnBuyIap);
            // The button stays disabled until OnBuyIap runs.
            buttonRotate.interactable = false;
        }
    }

    protected virtual void OnBuyIap(IAPProduct product, TXN_RESULT result)
    {
        buttonRotate.interactable = true;
    }
}
