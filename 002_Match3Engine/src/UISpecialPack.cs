using ControlledLayout;
using TMPro;
using UnityEngine;

/// <summary>
/// A special offer shown as a pack on a page of the pack bank: its texts and its new price; the
/// bank lays out the pack's own elements through its layout.
/// </summary>
public class UISpecialPack : UIBaseSpecialOfferPopup
{
    public UIControlledLayout _layout;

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
