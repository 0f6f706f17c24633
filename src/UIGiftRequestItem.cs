/*
 * An inbox row for a gifted product. It shows a pluralized localized name, an accept label and a
 * scaled-down copy of the product's UI inside the gift icon. Accepting uses the product, tracks it
 * and removes the row. A request without a product removes itself as soon as it is set, and a
 * language switch refreshes both labels.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIGiftRequestItem : UIRequestItem, ILocalize
{
    public Image giftIcon;

    /// <summary>
    /// This divides the icon copy's scale, so the default 2.5 shrinks it to 0.4.
    /// </summary>
    public float Isize = 2.5f;

    protected override void OnOriginSet()
    {
        var product = Origin.Product;
        if (product != null)
        {
            // product.Count picks the plural form and is also the {0} argument, e.g. a count of 3
            // selects the form for 3 and prints 3.
            NameTextElement.text = string.Format(LocalizationUtils.GetPluralized("Gift." + product.Source.Id, "Match3", product.Count), product.Count);
            OperationTextElement.text = Language.Get("LivesInbox.ItemAcceptLabel", "Facebook");

            var uiBase = InstantiateExtension.InstantiateClone<UIBaseProduct>(gameObject, product.Source.GetUI(), giftIcon.transform, Sibling.SetAsLastSibling);
            // The copy's own text object is hidden, so only its visuals show inside the icon.
            uiBase.text.gameObject.SetActive(false);
            uiBase.transform.localScale = Vector2.one / Isize; 
        }
        else
        {
            Origin.Remove();
            InboxContainer.Remove(this);
            gameObject.SetActive(false);
        }
    }

    public override void OnButtonClick()
    {
        // When CanBeUsed is false nothing happens, and the row stays clickable.
        if (Origin.Product.CanBeUsed())
        {
            Origin.Product.Use();
            Origin.Product.Track(Stats.IAPAnalytic.OpenSource.Lives);
            Origin.Remove();
            InboxContainer.Remove(this);
            gameObject.SetActive(false);
        }
    }

    public override void OnLanguageSwitch()
    {
        if (Origin != null)
        {
            var product = Origin.Product;
            if (product != null)
            {
                NameTextElement.text = string.Format(LocalizationUtils.GetPluralized("Gift." + product.Source.Id, "Match3", product.Count), product.Count);
                OperationTextElement.text = Language.Get("LivesInbox.ItemAcceptLabel", "Facebook");
            }
        }
    }
}
