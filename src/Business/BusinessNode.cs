/*
 * Shared data for business nodes: name, level cap, level, price, paid currency, build type, item
 * type, state and upgrades. Each concrete subclass copies these into a new business item in
 * GetBuilding, and TimedBusinessNode adds a time array for timed businesses.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Business
{
    public abstract class BusinessNode : Node
    {
        public List<UpgradableItemWithConditions> upgrades = new List<UpgradableItemWithConditions>();
        
        public string businessName = null;
        public int maxLvl;
        public int level = 0;
        public int price;
        public SoftCurrencyType currencyType = SoftCurrencyType.Coins;
        public BusinessItem.BuildType buildType;
        public BusinessItem.Type type;
        public BusinessItem.State state;

        public abstract BusinessItem GetBuilding();
    }

    public abstract class TimedBusinessNode : BusinessNode
    {
        [Header("TimedBusiness")]
        public int[] time;
    }
}
