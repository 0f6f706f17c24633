using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;
using EventManager = Assets.Scripts.Core.EventSystem.EventManager;

namespace Game.Tests
{
    /// <summary>The SDK stand-ins the game's jobs rest on: tweens and billing.</summary>
    public class SdkTests : GameTest
    {
        [Fact]
        public void Tween_FadeTransitionReportsTheEndOnlyWhenItsTweenCompletes()
        {
            var fade = Host.CreateRoot<FadeObjectTransition>("Building");
            fade.meshRenderer = fade.gameObject.AddComponent<MeshRenderer>();
            fade.duration = 0.5f;
            int done = 0;

            fade.AnimateStart(() => done++);
            Host.RunFrames(15);
            Assert.Equal(0, done);
            Assert.InRange(fade.meshRenderer.material.color.a, 0.1f, 0.9f);

            Host.RunFrames(20);
            Assert.Equal(1, done);
            Assert.Equal(1f, fade.meshRenderer.material.color.a);
        }

        /// <summary>The shop's side of a purchase: the result the game's IAP controller reports.</summary>
        class ShopListener : IAP.IPaymentHandler
        {
            public TXN_RESULT? Result;
            public void SendTransaction(IAPProduct iapProduct) { }
            public void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string name, string transactionId, bool test) { Result = result; }
        }

        [Fact]
        public void Billing_UnpaidPurchaseComesBackToTheShopAsCancelledAndGrantsNothing()
        {
            // The managers a purchase goes through, as the scenes hold them.
            Host.CreateRoot<AssetBundlesLoader>("AssetBundlesLoader");
            var storage = Host.CreateRoot<StorageController>("StorageController");
            storage.data = new SaveUserData(false);
            Host.CreateRoot<GameController>("GameController");
            Host.CreateRoot<AnalyticsController>("AnalyticsController");
            var ui = Host.CreateRoot<UIMainController>("UI");
            var wait = Host.CreateRoot<UIBaseWindow>("WaitBackground");
            wait.nameId = "WaitBackground";
            ui.AddWindow(wait);
            var iap = Host.CreateRoot<IapController>("IapController");
            var products = ScriptableObject.CreateInstance<StoreProductsData>();
            products.productsData = new List<IAPProductData> { new IAPProductData
                { productKey = "coins_1", gpProductId = "coins_1", productType = ProductType.Consumable, rewards = new List<RewardData>(), price = 0.99f } };
            iap.ProductsStorage.AddProducts(products);
            bool ready = false;
            iap.OnInitialized += () => ready = true;
            iap.InitializePaymentSystem();
            Assert.True(Host.RunUntil(() => ready, 60), "the store did not initialise");

            var shop = new ShopListener();
            EventManager.AddHandler(shop);
            try
            {
                iap.BuyProductID(iap.ProductsStorage.GetItemByProductKey("coins_1"));
                Host.RunUntil(() => shop.Result.HasValue, 60);
            }
            finally
            {
                EventManager.RemoveHandler(shop);
            }

            Assert.Equal(TXN_RESULT.Canceled, shop.Result);
            Assert.False(storage.IAPHistory.IsDepositor());
        }
    }
}
