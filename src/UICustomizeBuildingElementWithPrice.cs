/*
 * Shows the base skin element, then picks which price tags appear for that skin. The ad badge and
 * the price tag never show together. A rating tag can show beside either. Whether a tag shows
 * depends on whether the skin is bought, priced or rated, and whether its ad placement is ready.
 */
using Ads;
using UnityEngine;
using TMPro;

public class UICustomizeBuildingElementWithPrice : UICustomizeBuildingElement
{
    public GameObject priceElement;
    public GameObject adElement;
    public TMP_Text priceTextElement;
    public GameObject ratingElement;
    public TMP_Text ratingTextElement;

    public override void SetSkin(BuildingSkinOption skinOption)
    {
        base.SetSkin(skinOption);
        
        // The ad badge wins over the price. It needs a non-empty placement whose ad is ready and a
        // positive price, and priceBool is false whenever ad is true.
        bool ad = !string.IsNullOrEmpty(skinOption.placement) &&
            AdvertisementManager.Instance.IsReady(skinOption.placement) &&
            skinOption.Price > 0;
        bool priceBool = !skinOption.Purchased &&
                  skinOption.Price > 0 && !ad;
        bool ratingBool = !skinOption.Purchased &&
                            skinOption.Rating > 0;

        // Bought skins hide all three tags and skip the text updates. So do locked skins while
        // activeLocked is false.
        if(skinOption.Purchased || (!activeLocked && skinOption.status == Shop.Status.locked))
        {
            priceElement.SetActive(false);
            ratingElement.SetActive(false);
            adElement.SetActive(false);            
            return;
        }
        adElement.SetActive(ad);
        priceElement.SetActive(priceBool);
        ratingElement.SetActive(ratingBool);
        if (priceBool)
            priceTextElement.text = skinOption.Price.ToString();
        if (ratingBool)
            ratingTextElement.text = skinOption.Rating.ToString();
    }
}
