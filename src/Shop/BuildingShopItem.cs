/*
 * Shop item that sells one skin, named by skinName, for one building, named by buildingName. Buy
 * in ShopItem plays the cutscene, then ShowPopup subscribes to the customize-building popup's
 * OnChoise event. The handler unsubscribes when a choice arrives. Accepting runs
 * ShopItem.Complete, which charges m_Price, and then this class sends two product-movement
 * analytics records, coins spent and skin received, and unlocks the skin. ForceComplete unlocks
 * the skin without the charge and without those records. TrackItem adds a shop record in the
 * "buildings" category.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Shop
{
    [CreateAssetMenu(menuName = "Shop/BuildingShopItem")]
    public class BuildingShopItem : ShopItem
    {
        /// <summary>
        /// Both names are lookup keys: buildingName into Locations, skinName into that building's
        /// SkinOptions.
        /// </summary>
        public string buildingName;
        public string skinName;

        public override void ShowCutsene()
        {
            UIQuestJournalWindow journal = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            journal.CloseWindow();
            ActionManager.Instance.ReadFromScriptableObject(cutsceneObject, new Assets.Scripts.Quests.Quest(), true);
            ActionManager.Instance.DoStart();
        }

        public override void ShowPopup()
        {
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UICustomizeBuildingShopWindow>(popupName);
            // The handler added here is removed in OnChoise once the popup reports a choice.
            popup.OnChoise += OnChoise;
        }

        public override void OnChoise(PopupCallbackType type)
        {
            // The base runs first, so Complete or Cancel happens before the handler is detached.
            base.OnChoise(type);
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UICustomizeBuildingShopWindow>(popupName);
            popup.OnChoise -= OnChoise;
        }

        public override void Complete()
        {
            // base.Complete deducts m_Price, uses the gift pack, marks the item bought and raises
            // OnBuy.
            base.Complete();
            Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(buildingName);

            // The analytics records are sent only when the skin exists; UnlockSkin repeats the
            // same check.
            if (building.SkinOptions.ContainsKey(skinName))
            {
                var skin = building.SkinOptions[skinName];
                MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(x =>
                {

                    // Spend record: it always names Coins, uses the price value for both amount
                    // and priceCoins, and sets triggerId to "building.skin". The balance is read
                    // when the handler runs.
                    var data = new DTOProduct
                    {
                        productId = 1,
                        productName = "Coins",
                        movement_source_type_id = 4,
                        product_action_id = 16,
                        amount = m_Price.value,
                        priceCoins = m_Price.value,
                        movement_source_id = "Location",
                        action = AnalyticsConstants.ProductMovementAction.Spend,
                        triggerId = string.Format("{0}.{1}", buildingName, skin.Name),
                        triggerSourceId = "shop",
                        product_balance = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins)
                    };

                    x.ProductMovements(data);
                });
                MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(x =>
                {
                    // Receive record for the skin itself: productId is the skin's BackofficeId,
                    // with amount and balance both 1.
                    var data = new DTOProduct
                    {
                        productId = skin.BackofficeId,
                        productName = string.Format("{0}.{1}", buildingName, skin.Name),
                        movement_source_type_id = 4,
                        product_action_id = 3,
                        amount = 1,
                        priceCoins = m_Price.value,
                        movement_source_id = "Location",
                        action = AnalyticsConstants.ProductMovementAction.Received,
                        product_balance = 1
                    };

                    x.ProductMovements(data);
                });
            }

            UnlockSkin();
        }

        public override void ForceComplete()
        {
            // The base uses the gift and marks the item bought without charging, and the skin is
            // still unlocked.
            base.ForceComplete();
            UnlockSkin();
        }

        /// <summary>
        /// Sets the skin to unlocked and purchased; it does nothing when the building has no skin
        /// under skinName.
        /// </summary>
        private void UnlockSkin()
        {
            Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(buildingName);
            if (building.SkinOptions.ContainsKey(skinName))
            {
                BuildingSkinOption skin = building.SkinOptions[skinName];
                skin.status = Status.unlocked;
                skin.Purchased = true;
            }
        }

        public override string LocalizedBoughtText
        {
            get
            {
                return Language.Get("Buildings.Bought", "Shop");
            }
        }

        public override string LocalizedShopItemDescription
        {
            get
            {
                return Language.Get(key + ".Description", "Shop");
            }
        }

        public override string LocalizedShopItemName
        {
            get
            {
                return Language.Get(key + ".Name", "Shop");
            }
        }

        public override void TrackItem()
        {
            base.TrackItem();

            // m_Price is set by Buy before TrackItem is called, so it reflects the price button
            // the player chose.
            var data = new DTOShop()
            {
                itemId = key,
                spentCount = m_Price.value,
                currencyType = m_Price.currencyType,
                categoryId = "buildings",
            };

            MonoSingleton<AnalyticsController>.Instance.Call<IShopHandler>(x => x.Shop(data));
        }
    }
}
