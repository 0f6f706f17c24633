/*
 * Attribute that tags a class with a group name; GroupConstants defines the animal and building
 * group names.
 */
using System;

namespace Shop
{
    public class ShopItemAttribute : Attribute
    {
        public string groupName;
        public class GroupConstants
        {
            public const string ANIMAL_SHOP_ITEM = "Animal";
            public const string BUILDING_SHOP_ITEM = "Building";
        }

        public ShopItemAttribute(string name)
        {
            groupName = name;
        }
    }
}
