/*
 * Offer variant of the IAP buy button that hides its button once the part is sold out and blocks
 * buying while offline.
 */
using UnityEngine;

public class UIBuyEventOfferIap : UIBuyEventIap
{
    public GameObject buttonObject;

    public override void OnEnable()
    {
        if(IapPart)
        {
            // The price text is refreshed only while stock remains.
            bool isSoldOut = IapPart.IsSoldOut();
            if (!isSoldOut)
            {
                base.OnEnable();
                    
            }
            if (buttonObject)
            {
                buttonObject.SetActive(!isSoldOut);
            }
        }
    }

    protected override void OnBuyIap(IAPProduct product, TXN_RESULT result)
    {
        base.OnBuyIap(product, result);
        // Re-running OnEnable after each purchase result updates the sold-out state and the price.
        OnEnable();
    }

    public override void OnBuyClick()
    {
        // Without reachability or an online server, a 2-second hint popup is shown and no purchase
        // starts.
        if(!GameServer.Instance.CheckReachability()|| !GameServer.Instance.IsOnline())
        {
            var hint = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
            hint.OpenPopup(popupParams =>
            {
            }, Language.Get("Teams.NoInternet", "Journal"), 2f);
            return;
        }

        base.OnBuyClick();
    }
}
