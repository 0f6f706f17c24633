/*
 * Copies the shop's availability flags and per-item statuses between this save object and the live
 * shop controller: Update rebuilds the saved list from the controller, and Apply pushes everything
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ShopData : BaseData
{
    [System.Serializable]
    public class ShopItemData
    {
        public string key;
        public Shop.Status status;
    }

    public bool isAvailable;
    public bool isShopFUEWatched;
    
    public List<ShopItemData> shopItems = new List<ShopItemData>();

    public override void Apply()
    {
        MonoSingleton<Shop.ShopController>.Instance.isAvailable = isAvailable;
        MonoSingleton<Shop.ShopController>.Instance.isShopFUEWatched = isShopFUEWatched;
        // Only saved keys are set; shop items missing from the list keep their live status.
        for (int i = 0; i < shopItems.Count; i++)
        {
            MonoSingleton<Shop.ShopController>.Instance.SetShopItemStatus(shopItems[i].key, shopItems[i].status);
        }
    }

    public override void Update()
    {
        isAvailable = MonoSingleton<Shop.ShopController>.Instance.isAvailable;
        isShopFUEWatched = MonoSingleton<Shop.ShopController>.Instance.isShopFUEWatched;
        // Cleared first so no entries from an earlier save remain alongside the current items.
        shopItems.Clear();
        foreach (var item in MonoSingleton<Shop.ShopController>.Instance.shopItems)
        {
            shopItems.Add(new ShopItemData { key = item.key, status = item.status });
        }
    }
}
