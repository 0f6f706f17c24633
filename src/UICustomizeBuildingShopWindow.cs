/*
 * Purchase confirmation for one shop item. SetItem stores the item, and OpenBuildingShopWindow
 * keeps the callback and fills in the name, first price and a new icon. TryBuyItem accepts only
 * when the player has enough of that price's currency; otherwise it shows a hint popup for 2
 * seconds. Accept and decline both report to the stored callback and to OnChoise, then close,
 * which clears the item.
 */
using UnityEngine;
using TMPro;
using System;
using Shop;

public class UICustomizeBuildingShopWindow : UIBaseWindow
{
    public event Action<PopupCallbackType> OnChoise;

    public Transform iconParent;

    public string hintPopupName = "HintPopup";
    public string notEnoughCurrency = "Halloween.NotEnoughCurrency";

    public void SetItem(Shop.ShopItem item)
    {
        m_Item = item;
    }

    public TextMeshProUGUI itemName;
    private Action<PopupCallbackType> m_Callback;
    protected ShopItem m_Item;
    private Price m_Price;
    private Transform m_Icon;

    public UIPrice uiPrice;

    /// <summary>
    /// This does not open the window itself. SetItem must be called first, because with no item
    /// UpdateUI returns without setting the price, name or icon.
    /// </summary>
    public void OpenBuildingShopWindow(Action<PopupCallbackType> callback)
    {
        m_Callback = callback;
        UpdateUI();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // Clearing the item after closing means the next use needs a new SetItem call.
        m_Item = null;
    }

    public void OnAcceptButtonClick()
    {
        EventHelper.SafeCall(m_Callback, PopupCallbackType.Accepted);
        EventHelper.SafeCall(OnChoise, PopupCallbackType.Accepted);
        CloseWindow();
    }

    public void OnDeclineButtonClick()
    {
        EventHelper.SafeCall(m_Callback, PopupCallbackType.Denied);
        EventHelper.SafeCall(OnChoise, PopupCallbackType.Denied);
        CloseWindow();
    }

    public void TryBuyItem()
    {
        GameController gameController = MonoSingleton<GameController>.Instance;
        if (gameController.HasCurrencyAmount(m_Price.value, m_Price.currencyType))
        {
            OnAcceptButtonClick();
        }
        else
        {
            UIHintPopup hintPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>(hintPopupName);
            hintPopup.OpenPopup(popupParams =>
            {
            }, Language.Get(notEnoughCurrency, "Common"), 2f);
        }
    }

    /// <summary>
    /// Escape acts as decline, so callbacks still fire, unless _preventEscape is set.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
        if (!_preventEscape)
        {
            OnDeclineButtonClick();
        }
    }

    protected virtual void UpdateUI()
    {
        if (m_Item == null)
        {
            return;
        }
        // Only the first price is shown and charged, so prices must not be empty.
        m_Price = m_Item.prices[0];
        uiPrice.OnOriginSet(m_Price);

        itemName.text = m_Item.LocalizedShopItemName;

        // The old icon is destroyed so reopening for another item does not stack icons under
        // iconParent.
        if (m_Icon != null)
        {
            Destroy(m_Icon.gameObject);
        }

        Transform iconPrefab = (m_Item.GetIconPrefab() as GameObject).transform;
        m_Icon = gameObject.InstantiateClone(iconPrefab, iconParent, Sibling.SetAsLastSibling);
    }
}
