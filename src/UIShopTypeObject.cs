/*
 * Shows one shop category tab with its localized name and passes clicks to its parent container.
 */
using Shop;
using TMPro;
using UnityEngine.UI;

public class UIShopTypeObject : UIObject<ShopType>, ILocalize
{
    public UIShopTypeContainer parentContainer;
    public Image panelImage;
    public TMP_Text text;
    public Button button;

    public void OnChoise()
    {
        // Requires parentContainer to be set; UIShopTypeContainer assigns it during
        // UpdateContainer.
        parentContainer.OnChoiseShopType(Origin.shopType, this);
    }

    protected override void OnOriginSet()
    {
        text.text = Origin.LocalizedShopTypeName;
    }

    public void OnLanguageSwitch()
    {
        if (Origin != null)
        {
            text.text = Origin.LocalizedShopTypeName;
        }
    }
}
