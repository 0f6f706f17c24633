/*
 * Store condition: GetState caches and returns whether Unity IAP's current app store is one of
 * availablePlatforms, so an empty list never passes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Cutscene
{
    public class StoreConditionNode : ConditionNode
    {
        [SerializeField]
        protected List<AppStore> availablePlatforms = new List<AppStore>();

        public override bool GetState()
        {
            _state = availablePlatforms.Contains(StandardPurchasingModule.Instance().appStore);
            return base.GetState();
        }
    }
}
