/*
 * Grants the reward for finishing a day of a chapter. Opening spawns each product's UI into
 * layout, with a plus sign between neighbours in plusLayout. Closing reports Accepted, uses and
 * tracks every product, destroys the spawned objects and forgets the cached pack.
 */
using UnityEngine;

using UnityEngine.UI;


using ProductsPack = Products.ProductsPack;
using Product = Products.Product;
using System.Collections.Generic;

public class UIDayCompletedRewardPopup : UIPopupWindow
{
    public Transform layout;
    public Transform plusLayout;
    public GameObject plus;
    private List<UIDayRewardProduct> gifts;

    public string chapter;
    public int day;

    private ProductsPack giftsPack;

    public string PackName
    {
        get
        {
            // Chapter "Forest" and day 2 give "ForestDay2Reward".
            return string.Format("{0}Day{1}Reward", chapter, day);
        }
    }

    public ProductsPack GiftsPack
    {
        get
        {
            // The pack is cached until close, so changing chapter or day only takes effect on the
            // next open.
            if (!giftsPack)
            {
                giftsPack = MonoSingleton<GameController>.Instance.ProductPackStorage.GetPack<ProductsPack>(PackName);
            }
            return giftsPack;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        gifts = new List<UIDayRewardProduct>();

        var i = 0;
        foreach (var gift in GiftsPack.Products)
        {
            var obj = InstantiateExtension.InstantiateClone(gameObject, gift.Source.GetUI(), layout, Sibling.SetAsLastSibling);
            obj.Origin = gift;

            i++;
            // Plus signs go only between items, so three products get two.
            if (i < GiftsPack.Products.Count)
            {
                InstantiateExtension.InstantiateClone(gameObject, plus.transform, plusLayout, Sibling.SetAsLastSibling);
            }
        }
    }

    public override void CloseWindow()
    {
        _callback(new PopupCallbackParameters
        {
            CallbackType = PopupCallbackType.Accepted
        }
        );
        base.CloseWindow();

        foreach (var gift in GiftsPack.Products)
        {
            gift.Use();
            gift.Track(ShopAction.Sourse2);
        }

        // Destroy takes effect at the end of the frame, so childCount stays fixed while these
        // loops run.
        for (int i = 0; i < layout.childCount; i++)
        {
            Destroy(layout.GetChild(i).gameObject);
        }

        for (int i = 0; i < plusLayout.childCount; i++)
        {
            Destroy(plusLayout.GetChild(i).gameObject);
        }

        // Clearing the cache makes the next open look up the pack for the current chapter and day.
        giftsPack = null;
    }
}
