/*
 * Singleton that loads the ShopPacksStorage from asset bundles in Init and builds two views of the
 * same ShopItem assets: a flat list, and a dictionary keyed by the pack type's integer value. Each
 * item's runtime status is restored from saved shop data by key, falling back to the item's
 * serialized default. Status changes go through lookups by key. CheckShopItemsConditions moves
 * locked items to unlocked when all their conditions hold.
 */
using Assets.Scripts.Cutscene;
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    public class ShopController : MonoSingleton<ShopController>
    {
        public ShopPacksStorage shopPacksStorage;
        public bool isAvailable;
        public bool isOn;
        public bool isShopFUEWatched;
        public List<ShopItem> shopItems = new List<ShopItem>();
        /// <summary>
        /// Key is (int)ShopPackType. Dictionary.Add throws ArgumentException if two packs share a
        /// type.
        /// </summary>
        public Dictionary<int, List<ShopItem>> shopItemsDictionary = new Dictionary<int, List<ShopItem>>();

        protected override void Init()
        {
            base.Init();
            // Storage must load before items are built from it.
            InitStorage();
            InitShopItems();
        }

        /// <summary>
        /// Returns null when no pack of that type was loaded.
        /// </summary>
        public List<ShopItem> GetShopItems(int shopType)
        {
            if (shopItemsDictionary.ContainsKey(shopType))
            {
                return shopItemsDictionary[shopType];
            }
            return null;
        }

        /// <summary>
        /// Re-evaluates unlock conditions before the lookup, so newly met conditions show up in the
        /// result.
        /// </summary>
        public List<ShopItem> GetAndCheckShopItems(int shopType)
        {
            CheckShopItemsConditions();
            if (shopItemsDictionary.ContainsKey(shopType))
            {
                return shopItemsDictionary[shopType];
            }
            return null;
        }

        private void InitStorage()
        {
            shopPacksStorage = MonoSingleton<AssetBundlesLoader>.Instance.GetShopSettings(null, "ShopSettings");
            isOn = shopPacksStorage.isOn;
        }

        private void InitShopItems()
        {
            List<ShopPack> shopPacks = shopPacksStorage.GetAllShopPacks();
            for (int i = 0; i < shopPacks.Count; i++)
            {
                ShopPack p = shopPacks[i];
                // A new list per pack, holding the same ShopItem objects that shopItems
                // references.
                List<ShopItem> shopItemsInPack = new List<ShopItem>(p.shopItems);
                for (int j = 0; j < shopItemsInPack.Count; j++)
                {
                    ShopItem item = shopItemsInPack[j];
                    ShopData.ShopItemData data = Assets.Scripts.Core.StorageController.Instance.data.shopData.shopItems.Find(x => x.key == item.key);
                    // Saved status wins; items missing from the save fall back to
                    // serializedStatus.
                    item.status = (data == null) ? item.serializedStatus : data.status;
                }
                shopItems.AddRange(shopItemsInPack);
                shopItemsDictionary.Add((int)p.type, shopItemsInPack);

            }
        }

        public void BuyShopItem(string key)
        {
            var shopItem = shopItems.Find(x => x.key == key);
            // Unity's Object conversion is false for a missing or destroyed item, so an unknown
            // key changes nothing.
            if (shopItem)
            {
                shopItem.status = Status.bought;
            }
        }

        public void UnlockShopItem(string key)
        {
            var shopItem = shopItems.Find(x => x.key == key);
            if (shopItem)
            {
                shopItem.status = Status.unlocked;
            }
        }

        public void SetShopItemStatus(string key, Status status)
        {
            var shopItem = shopItems.Find(x => x.key == key);
            if (shopItem)
            {
                shopItem.status = status;
            }
        }

        public void CheckShopItemsConditions()
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                ShopItem item = shopItems[i];
                bool state = true;
                // Only locked items are checked. Update runs on every condition, but GetState
                // stops being called once one is false. An item with no conditions unlocks
                // immediately.
                if (item.status == Status.locked)
                {
                    for (int j = 0; j < item.conditions.Count; j++)
                    {
                        ConditionNode c = item.conditions[j];
                        c.Update();
                        state = state && c.GetState();
                    }
                    if (state)
                    {
                        item.status = Status.unlocked;
                    }
                }
            }
        }

    }
}
