/*
 * Base ScriptableObject for a purchasable shop entry. Buy checks the chosen Price, stores it in
 * m_Price, then calls the ShowCutsene, ShowPopup and TrackItem hooks in that order; when funds are
 * short it opens the bank popup instead. A subclass's popup result comes back to OnChoise, which
 * runs Complete or Cancel. Complete charges m_Price, uses the gift pack, marks the item bought
 * through ShopController and raises OnBuy. ForceComplete does the same without charging. status is
 * runtime-only and filled by ShopController; serializedStatus is its default.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    public abstract class ShopItem : ScriptableObject
    {
        public string key;
        public event Action<ShopItem> OnBuy;

        [Header("Additional rewards")]
        public string giftPackName;

        [Header("Status")]
        public Status serializedStatus;

        [Header("Cutscene")]
        public QuestObject cutsceneObject;

        /// <summary>
        /// Not saved with the asset; ShopController sets it from save data or from
        /// serializedStatus.
        /// </summary>
        [NonSerialized]
        public Status status;

        [Header("Icon")]
        public AssetBundleObject iconPrefab;

        [Header("Prices")]
        public List<Price> prices = new List<Price>();

        /// <summary>
        /// Set only by Buy, so Complete relies on Buy having run first.
        /// </summary>
        protected Price m_Price;

        [Header("Analytics")]
        [Constants("BuyIapSourceTypes")]public IntConstant buySourceTypeId;
        [Constants("BuyIapSources")]public IntConstant buySourceId;

        /// <summary>
        /// ShopController unlocks a locked item only when every condition here holds.
        /// </summary>
        [HideInInspector]
        public List<ConditionNode> conditions = new List<ConditionNode>();

        [Header("Popup")]
        public string popupName = "CustomizeBuildingShop";
        public virtual void ShowCutsene()
        { }

        public virtual void ShowPopup()
        { }

        public virtual void TrackItem()
        { }

        [ContextMenu("Buy")]
        public virtual void Buy(Price price)
        {
            // Nothing is charged at this point; the deduction happens later in Complete.
            if (MonoSingleton<GameController>.Instance.HasCurrencyAmount(price.value, price.currencyType))
            {
                m_Price = price;
                ShowCutsene();
                ShowPopup();
                TrackItem();
            }
            else
            {
                UIBankPopup bank = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
                bank.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
                // The bank window receives the analytics source ids and this item's key.
                bank.OpenWindow(buySourceTypeId, buySourceId, key);
            }
        }

        /// <summary>
        /// Only the first price is checked, so prices must hold at least one entry.
        /// </summary>
        public virtual bool CanBuy()
        {
            if (status != Status.unlocked)
                return false;
            var cost = prices[0];
            return (MonoSingleton<GameController>.Instance.HasCurrencyAmount(cost.value, cost.currencyType));
        }

        public virtual void OnChoise(PopupCallbackType type)
        {
            if (type == PopupCallbackType.Accepted)
                Complete();
            else
            {
                Cancel();
            }
        }

        public virtual void Complete()
        {
            // If the deduction fails, nothing else happens: no gift, no status change and no
            // OnBuy.
            if (MonoSingleton<GameController>.Instance.TrySubstractCurrency(m_Price.value, m_Price.currencyType))
            {
                // The gift pack is optional and is used only when the storage returns one for
                // giftPackName.
                Products.ProductsPack gift = GetProduct();
                if (gift != null)
                {
                    gift.Use();
                }
                ShopController.Instance.BuyShopItem(key);
                OnBuyInvoke();
            }
        }

        public virtual void ForceComplete()
        {
            Products.ProductsPack gift = GetProduct();
            if (gift != null)
            {
                gift.Use();
            }
            ShopController.Instance.BuyShopItem(key);
            OnBuyInvoke();
        }


        protected void OnBuyInvoke()
        {
            OnBuy.SafeCall(this);
        }

        public virtual void Cancel()
        { }

        public virtual void BoughtAction()
        { }

        public virtual UnityEngine.Object GetIconPrefab()
        {
            // Returns whatever iconPrefab resolves to; UIShopItem casts it to a GameObject.
            return iconPrefab.GetSource();
        }

        public virtual Products.ProductsPack GetProduct()
        {
            return MonoSingleton<GameController>.Instance.ProductPackStorage.GetPack<Products.ProductsPack>(giftPackName);
        }

        public virtual string LocalizedShopItemDescription
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual string LocalizedShopItemName
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual string LocalizedBoughtText
        {
            get
            {
                return string.Empty;
            }
        }

    }
}
