/*
 * Wraps a shop pack type and builds localized strings from its name plus a suffix, looked up with
 * "Shop" as the second argument.
 */
using UnityEngine;

public class ShopType
{
    public Shop.ShopPackType shopType;

    public string LocalizedShopTypeName
    {
        get
        {
            // The key is the pack type's string form followed by ".Name"; the other properties
            // differ only in that suffix.
            return Language.Get(shopType + ".Name", "Shop");
        }
    }

    public string UnavailableShopTypeName
    {
        get
        {
            return Language.Get(shopType + ".UnavailableName", "Shop");
        }
    }

    public string LocalizedShopTypeDescription
    {
        get
        {
            return Language.Get(shopType + ".Description", "Shop");
        }
    }
}
