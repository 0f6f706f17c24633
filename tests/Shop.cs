using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;

namespace Game.Tests
{
    /// <summary>
    /// The managers a purchase goes through, as the scenes hold them, with one coins product, and the
    /// shop's side of a purchase: the result the game's IAP controller reports.
    /// </summary>
    sealed class Shop : IAP.IPaymentHandler
    {
        public const string Coins = "coins_1";
        public readonly IapController Iap;
        public readonly StorageController Storage;
        public TXN_RESULT? Result;

        public Shop()
        {
            Host.CreateRoot<AssetBundlesLoader>("AssetBundlesLoader");
            Storage = Host.CreateRoot<StorageController>("StorageController");
            Storage.data = new SaveUserData(false);
            Host.CreateRoot<GameController>("GameController");
            Host.CreateRoot<AnalyticsController>("AnalyticsController");
            var ui = Host.CreateRoot<UIMainController>("UI");
            var wait = Host.CreateRoot<UIBaseWindow>("WaitBackground");
            wait.nameId = "WaitBackground";
            ui.AddWindow(wait);
            Iap = Host.CreateRoot<IapController>("IapController");
            Iap.settings = ScriptableObject.CreateInstance<IAPSettings>();   // from the settings bundle in the game
            var products = ScriptableObject.CreateInstance<StoreProductsData>();
            products.productsData = new List<IAPProductData> { new IAPProductData
                { productKey = Coins, gpProductId = Coins, productType = ProductType.Consumable, rewards = new List<RewardData>(), price = 0.99f } };
            Iap.ProductsStorage.AddProducts(products);
            bool ready = false;
            Iap.OnInitialized += () => ready = true;
            // The store controller is static in the game (one per launch), so each test starts the
            // store afresh for its own payment system, as the game does when products are added.
            Iap.PaymentSystem.InitializePaymentSystem(Iap);
            Assert.True(Host.RunUntil(() => ready, 60), "the store did not initialise");
        }

        /// <summary>Buys the coins product and runs frames until the shop hears the final result.</summary>
        public TXN_RESULT? Buy()
        {
            Result = null;
            EventManager.AddHandler(this);
            try
            {
                Iap.BuyProductID(Iap.ProductsStorage.GetItemByProductKey(Coins));
                GameTest.RunUntil(() => Result.HasValue && Result != TXN_RESULT.Pending);
            }
            finally
            {
                EventManager.RemoveHandler(this);
            }
            return Result;
        }

        public void SendTransaction(IAPProduct iapProduct) { }

        public void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string name, string transactionId, bool test)
        {
            Result = result;
        }
    }
}
