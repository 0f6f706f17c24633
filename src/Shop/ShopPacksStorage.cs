/*
 * Top-level shop settings asset: an on/off flag, a FUE name, an unlocking quest id and the list of
 * packs. Lookups by key or by type return the first match or null, while GetShopPacks returns
 * every match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/Shop packs storage")]
    public class ShopPacksStorage : ScriptableObject
    {
        /// <summary>
        /// ShopController copies this into its own isOn when it initializes.
        /// </summary>
        public bool isOn;
        public string shopFUEName = "open_shop";
        public string questIDToUnlockShop = string.Empty;

        [SerializeField]
        private List<ShopPack> packs = new List<ShopPack>();

        public int Length
        {
            get
            {
                return packs.Count;
            }
        }

        public ShopPack GetShopPack(string key)
        {
            return packs.Find(x => x.key == key);
        }

        public ShopPack GetShopPack(int index)
        {
            return packs[index];
        }

        public ShopPack GetShopPack(ShopPackType type)
        {
            return packs.Find(x => x.type == type);
        }

        public List<ShopPack> GetShopPacks(ShopPackType type)
        {
            return packs.FindAll(x => x.type == type);
        }

        /// <summary>
        /// Returns the serialized list itself rather than a copy, so changes made to it affect the
        /// asset's pack list.
        /// </summary>
        public List<ShopPack> GetAllShopPacks()
        {
            return packs;
        }
    }
}
