/*
 * Shows one Price. A null price or a value of -1 hides the button; otherwise the button is shown
 * and the icon and amount text are filled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPrice : MonoBehaviour
{
    public Price price;
    public Image icon;
    public TMP_Text priceText;
    public Button button;

    public void OnOriginSet(Price price)
    {
        Refresh(price);
    }

    public void Refresh(Price price)
    {
        this.price = price;
        if (price == null || price.value == -1)
        {
            // The button reference is optional and is checked before use.
            if (button)
                button.gameObject.SetActive(false);
        }
        else
        {
            if (button)
                button.gameObject.SetActive(true);
            // icon and priceText are used without a check, so they must be assigned.
            icon.sprite = price.GetIcon();
            priceText.text = price.value.ToString();
        }
    }
}
