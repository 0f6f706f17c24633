/*
 * Displays one ShopItem. OnOriginSet hides all three status panels, then shows the one matching
 * the item's status with the item's icon. It wires the price buttons for unlocked items or the
 * bought button for bought items, and sets the localized name. Each price slot shows the item's
 * price at the same index, and slots beyond the item's price count are hidden. Clicking a price
 * calls ShopItem.Buy with that price.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    public class UIShopItem : UIObject<ShopItem>
    {
        public UIShopItemContainer parentContainer;

        public UIPrice[] prices;
        private Status status;
        public UIShopStatus lockedStatus;
        public UIShopStatus unlockedStatus;
        public UIShopStatus boughtStatus;
        public Button boughtButton;
        public TMP_Text boughtButtonText;

        public TMP_Text name;

        private int num;
        private int PAGE_SIZE = 3;
        
        protected override void OnOriginSet()
        {
            boughtStatus.Disable();
            unlockedStatus.Disable();
            lockedStatus.Disable();
            status = Origin.status;
            Transform icon;

            // The icon prefab must be a GameObject; its transform is handed to UIShopStatus, which
            // clones it.
            GameObject iconObject = Origin.GetIconPrefab() as GameObject;
            icon = iconObject.transform;
            // A status other than the three listed leaves every panel hidden.
            switch (status)
            {
                case Status.locked:
                    lockedStatus.SetStatus(status, icon);
                    break;
                case Status.unlocked:
                    unlockedStatus.SetStatus(status, icon);
                    SetPrices();
                    break;
                case Status.bought:
                    boughtStatus.SetStatus(status, icon);
                    SetBoughtButton();
                    break;
            }

            name.text = Origin.LocalizedShopItemName;
        }

        private void SetBoughtButton()
        {
            UnityEngine.Events.UnityAction onClickAction = null;
            boughtButtonText.text = Origin.LocalizedBoughtText;
            onClickAction = () =>
            {
                Origin.BoughtAction();
                onClickAction = null;
            };
            // Existing listeners are cleared first, so repeated refreshes do not stack click
            // handlers.
            boughtButton.onClick.RemoveAllListeners();
            boughtButton.onClick.AddListener(onClickAction);
        }

        private void SetPrices()
        {
            for (int i = 0; i < prices.Length; i++)
            {
                // A per-iteration copy, so each click closure captures its own price.
                int priceIndex = i;
                UIPrice price = prices[priceIndex];
                if (i < Origin.prices.Count)
                {
                    UnityEngine.Events.UnityAction onClickAction = null;
                    var p = Origin.prices[priceIndex];
                    // Cleared before adding, for the same reason as in SetBoughtButton.
                    price.button.onClick.RemoveAllListeners();
                    price.gameObject.SetActive(true);
                    price.price = p;
                    price.icon.sprite = p.GetIcon();
                    price.priceText.text = p.value.ToString();
                    onClickAction = () =>
                    {
                        Origin.Buy(p);
                        onClickAction = null;
                    };
                    price.button.onClick.AddListener(onClickAction);
                }
                else
                {
                    price.gameObject.SetActive(false);
                }
            }
        }

        public void OnChoise()
        {
            // The container is told which item was chosen, by key and by view.
            parentContainer.OnChoise(Origin.key, this);
        }

        /// <summary>
        /// Stores the number and rebuilds the whole view from the current item status.
        /// </summary>
        public void SetBackAndUpdate(int number)
        {
            num = number;
            OnOriginSet();
        }

        public override void Reset()
        {
            base.Reset();
        }
    }
}
