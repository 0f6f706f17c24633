/*
 * Builds one tab per shop category and fills itemContainer with the chosen category's items.
 * UpdateContainer creates a view for each key in the shop controller's dictionary. It then either
 * selects the first tab or re-selects the last chosen one, so the item list is rebuilt on each
 * refresh.
 */
using Shop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIShopTypeContainer : UIContainerWithPool<UIShopTypeObject, ShopType, ShopPackType>
{
    public UIShopItemContainer itemContainer;
    public UIScrollRectShop shopItemsPanel;
    public GameObject description;
    public TMP_Text descriptionText;
    public GameObject dots;
    private UIShopTypeObject last;
    /// <summary>
    /// -1 means no tab has been chosen yet. Otherwise it holds the integer value of the chosen pack
    /// type.
    /// </summary>
    private int lastChosen = -1;

    public override void Init()
    {
        base.Init();
    }

    protected override ShopPackType GetKey(ShopType origin)
    {
        return origin.shopType;
    }

    public void OnChoiseShopType(ShopPackType type, UIShopTypeObject uiShopTypeObject)
    {
        last = uiShopTypeObject;

        lastChosen = (int)type;
        // Items come from GetAndCheckShopItems, not from reading the dictionary directly as the
        // item container's own overload does.
        itemContainer.UpdateContainer(MonoSingleton<ShopController>.Instance.GetAndCheckShopItems((int)type));
    }


    public override void UpdateContainer()
    {
        foreach (var pair in MonoSingleton<ShopController>.Instance.shopItemsDictionary)
        {
            var shopType = new ShopType();
            shopType.shopType = (ShopPackType)pair.Key;
            if (!Contains(shopType))
            {
                Add(shopType);
            }

            UIShopTypeObject uiObject = GetByOrigin(shopType);
            uiObject.parentContainer = this;
        }

        // The first refresh picks the first tab. Later refreshes re-run the previously chosen
        // tab's OnChoise, which reloads its items.
        if (lastChosen == -1)
        {
            UpdateContainerByDefault();
        }
        else
        {
            last.OnChoise();
        }

        base.UpdateContainer();
    }

    public void UpdateContainerByDefault()
    {
        var data = FirstOrDefault();
        UIShopTypeObject objectU = data.Value;
        // Unity's bool conversion makes this false for a null or destroyed view, so an empty
        // container selects nothing.
        if (objectU)
        {
            OnChoiseShopType(data.Value.Origin.shopType, data.Value);
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // The dots object is hidden whenever the container is disabled.
        dots.SetActive(false);
    }
}
