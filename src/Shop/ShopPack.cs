/*
 * ScriptableObject that groups ShopItem assets under a key and a ShopPackType. Lookup by key
 * returns the first match or null; lookup by index uses the list indexer, which throws when out of
 * range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/Shop pack")]
    public class ShopPack : ScriptableObject
    {
        public string key;
        public ShopPackType type;
        public List<ShopItem> shopItems = new List<ShopItem>();

        public int Length
        {
            get
            {
                return shopItems.Count;
            }
        }

        public ShopItem GetShopItem(string key)
        {
            return shopItems.Find(x => x.key == key);
        }

        public ShopItem GetShopItem(int index)
        {
            return shopItems[index];
        }
    }
}
