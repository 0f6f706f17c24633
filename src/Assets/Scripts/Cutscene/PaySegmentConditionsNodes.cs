/*
 * Four payment-segment conditions. Each reads StorageController's IAP history afresh through its
 * IAPHistory property and computes its answer in GetState, so Update need not run first. They
 * cover depositor status, days since the last purchase, whether a product was bought, and total
 * money spent.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("PaySegments")]
    [Serializable]
    public class DepositorConditionNode : ConditionNode
    {
        public bool isDepositor;

        protected IAPHistory IAPHistory => StorageController.Instance.IAPHistory;

        public override bool GetState()
        {            
            return IAPHistory.IsDepositor() == isDepositor;
        }
    }

    [NodeGroup("PaySegments")]
    [Serializable]
    public class LastDepositTimeConditionNode : ConditionNode
    {
        public CompareType compareType;
        public int days;

        protected IAPHistory IAPHistory => StorageController.Instance.IAPHistory;

        public override bool GetState()
        {
            // Example: Greater with days 7 is true once more than 7 days have passed without a
            // purchase.
            return compareType.Compare(IAPHistory.GetDaysWithoutPurchase(), days);
        }
    }

    [NodeGroup("PaySegments")]
    [Serializable]
    public class PurchaseConditionNode : ConditionNode
    {
        public string productKey;        
        public bool isPurchased = true;

        protected IAPHistory IAPHistory => StorageController.Instance.IAPHistory;

        public override bool GetState()
        {
            // The product is resolved by its key from the IAP controller's storage before the
            // purchase history is checked.
            IAPProduct conditionProduct = IapController.Instance.ProductsStorage.GetItemByProductKey(productKey);
            
            return isPurchased == IAPHistory.IsProductPurchased(conditionProduct);
        }
    }

    [NodeGroup("PaySegments")]
    [Serializable]
    public class TotalDepositValueConditionNode : ConditionNode
    {
        public CompareType compareType;
        public int value;

        protected IAPHistory IAPHistory => StorageController.Instance.IAPHistory;

        public override bool GetState()
        {
            // Example: Less with value 50 is true while the total is below 50.
            return compareType.Compare(IAPHistory.GetTotalMoneySpentCeil(), value);
        }
    }
}
