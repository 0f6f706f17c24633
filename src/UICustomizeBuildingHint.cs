/*
 * Fills a hint panel for a selected building-skin element and moves it over that element. Under
 * free customization nothing happens. Otherwise the panel shows an optional localized title and
 * either an already-purchased marker or the localized price. HideHint only deactivates the panel.
 */
using UnityEngine;
using TMPro;

public class UICustomizeBuildingHint : MonoBehaviour
{
    public bool useTitle;
    public TMP_Text titleTextElement;
    public TMP_Text priceTextElement;
    public GameObject goAlreadyPurchased;
    public GameObject goPrice;

    public void ShowHint(UICustomizeBuildingElement customizeBuildingElement, bool freeCustomization)
    {
        if (freeCustomization)
            return;

        gameObject.SetActive(true);
        // Only x follows the element and the hint keeps its own y. The two-argument Vector3
        // constructor sets z to 0.
        transform.position = new Vector3(customizeBuildingElement.transform.position.x, transform.position.y);
        BuildingSkinOption skinOption = customizeBuildingElement.SkinOption;

        //Title
        if (useTitle)
        {
            // The title key joins BuildingId and Name with a dot, e.g. BuildingId "farm" and Name
            // "red" give "farm.red".
            titleTextElement.text = Language.Get(string.Format("{0}.{1}", skinOption.BuildingId, skinOption.Name), "Buildings");
        }

        //Price
        if (freeCustomization)
        {
            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(false);
        }
        else if (skinOption.Purchased)
        {
            goAlreadyPurchased.SetActive(true);
            goPrice.SetActive(false);
        }
        else
        {           
            // The localized format string receives the price as its {0} argument.
            priceTextElement.text = string.Format(Language.Get("Custmoization.PriceFmt", "Common"), skinOption.Price);
            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(true);
        }
    }

    public void HideHint()
    {
        gameObject.SetActive(false);
    }
}
