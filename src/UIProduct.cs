/*
 * Bank product tile that adds an icon and special-offer handling to UIProductBase. When the
 * product is set it picks the icon, fills the base texts, caches the bank special offer for the
 * product key and switches between the discount badge and the plain price. A click then buys
 * either the offer's product or, with no offer, the product itself.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class UIProduct : UIProductBase
{
    public Image iconImage;

    public Sprite[] icons;

    [SerializeField]
    private UIProductDiscount _productDiscount;

    private StoreSpecialOffer _storeSpecialOffer;

    #region OnOriginSet

    protected override void OnOriginSet()
    {
        // Takes the sprite whose name equals the product key; with no match the sprite becomes
        // null.
        iconImage.sprite = icons.FirstOrDefault(s => s.name == Origin.Key);
        iconImage.SetNativeSize();

        base.OnOriginSet();

        _storeSpecialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetBankSpecialOffer(Origin.Key);

        UpdateDiscount();
    }

    #endregion

    #region OnButtonClick

    public override void OnButtonClick()
    {
        if (_storeSpecialOffer != null)
        {
            // The offer's own product key is resolved to an IAP product, so that product is bought
            // instead of Origin.
            var iapProduct = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(_storeSpecialOffer.GetProductKey());
            MonoSingleton<IapController>.Instance.BuyProductID(iapProduct);
        }
        else
        {
            base.OnButtonClick();
        }
    }

    #endregion

    #region Discount

    private void UpdateDiscount()
    {
        var specialOffer = MonoSingleton<GameController>.Instance.SpecialOffers.GetBankSpecialOffer(Origin.Key);
        if (specialOffer != null)
        {
            if (_productDiscount)
            {
                _productDiscount.gameObject.SetActive(true);
                _productDiscount.SetDiscount(specialOffer);
            }

            priceTextElement.gameObject.SetActive(false);
        }
        else
        {
            if (_productDiscount)
            {
                _productDiscount.gameObject.SetActive(false);
            }

            priceTextElement.gameObject.SetActive(true);
        }
    }

    #endregion
}
