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

    /// <summary>
    /// Update and Apply are empty, so these fields change only through code outside this class.
    /// </summary>
    public bool isAvailable;
    public bool isShopFUEWatched;
    
    public List<ShopItemData> shopItems = new List<ShopItemData>();

    public override void Apply()
    {
    }

    public override void Update()
    {
    }
}
