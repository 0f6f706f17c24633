/*
 * Fills one shop category with item views and puts each item's localized description into
 * descriptionText when an item is chosen. Each refresh hides every child under elementsRoot and
 * re-shows only the items in the given list, reusing existing views. DestroyInstance and
 * DestroyAllInstances only deactivate objects, so views are kept for reuse.
 */
using System.Collections.Generic;
using Shop;
using TMPro;
using UnityEngine;

//контейнер для товаров в категориях
public class UIShopItemContainer : UIContainer<UIShopItem, ShopItem, string>
{
    public int pageSize;
    public TMP_Text descriptionText;
    public RectTransform rectTransform;

    public bool setBoughtLast;


    protected override string GetKey(ShopItem origin)
    {
        return origin.key;
    }

    public void OnChoise(string key, UIShopItem uiShopItemObject)
    {
        descriptionText.text = uiShopItemObject.Origin.LocalizedShopItemDescription;
    }

    public void UpdateContainer(ShopPackType packType)
    {
        // Reads the category's list straight from the shop controller, indexed by the pack type's
        // integer value.
        List<ShopItem> list = MonoSingleton<ShopController>.Instance.shopItemsDictionary[(int)packType];
        UpdateContainer(list);
    }

    public void UpdateContainer(List<ShopItem> items)
    {
        DestroyAllInstances();
        for (int i = 0; i < items.Count; i++)
        {
            if (!Contains(items[i]))
            {
                Add(items[i]);
            }

            UIShopItem uiObject = GetByOrigin(items[i]);
            uiObject.gameObject.SetActive(true);
            uiObject.parentContainer = this;
            // Each shown view receives its index in the list.
            uiObject.SetBackAndUpdate(i);
            // With setBoughtLast, bought items move to the end of the sibling order. For example,
            // items A(bought), B, C display as B, C, A.
            if (setBoughtLast && uiObject.Origin.status == Status.bought)
            {
                uiObject.transform.SetAsLastSibling();
            }
        }

        base.UpdateContainer();
    }

    protected override void DestroyInstance(UIShopItem uiObject)
    {
        uiObject.gameObject.SetActive(false);
    }

    protected override void DestroyAllInstances()
    {
        foreach (Transform item in elementsRoot)
        {
            item.gameObject.SetActive(false);
        }
    }
}
