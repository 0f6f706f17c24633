using ControlledLayout;
using TMPro;
using UnityEngine;

/// <summary>
/// A special offer shown as a pack on a page of the pack bank: its texts and its new price; the
/// bank lays out the pack's own elements through its layout. As a shop element it is a pack whose
/// amount is the coins its offer gives (0 when it gives none).
/// </summary>
public class UISpecialPack : UIBaseSpecialOfferPopup, IShopElement
{
    public UIControlledLayout _layout;

    public int Amount
    {
        get
        {
            var coinsReward = RewardsList.GetCoinsReward(_specialOffer.ProductsPack);
            return coinsReward != null ? coinsReward.Count : 0;
        }
    }

    public bool IsPack => true;

    [SerializeField] protected TMP_Text _priceTextElement;

    public override void UpdateElements()
    {
        base.UpdateElements();

        if (_priceTextElement != null)
        {
            _priceTextElement.text = _specialOffer.GetLocalizedNewPriceText();
        }
    }
}
