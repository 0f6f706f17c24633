// Stand-in for Unity IAP (UnityEngine.Purchasing and UnityEngine.Purchasing.Extension): the billing
// side of the game. It initialises, a frame later, with the products the game configured (priced as a
// test set with StandIn.Billing.SetPrice, else with the placeholder metadata Unity's own fake store
// gives: "$0.01", USD) and answers every purchase unpaid:
// OnPurchaseFailed(product, UserCancelled). Only a test may make the next purchase paid, through the
// stand-in-only switch StandIn.Billing.NextPurchasePaid; that purchase then reaches ProcessPurchase
// with a Google Play style receipt and stays pending until ConfirmPendingPurchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SdkStandIn;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum AppStore
    {
        NotSpecified, GooglePlay, AmazonAppStore, CloudMoolah, SamsungApps, XiaomiMiPay, MacAppStore,
        AppleAppStore, WinRT, TizenStore, FacebookStore, fake
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            // Every configured product starts out purchasable, and nothing in this code sets it
            // false, so the ProductUnavailable branch of InitiatePurchase is not reached; in Unity
            // IAP a product the store does not list is unavailable.
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all => products;

        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id) ?? products.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return products.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    // Store-specific ids of one product: IDs { { id, stores... } }.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) idByStore[store] = id;
        }

        internal string IdFor(string store)
        {
            string id;
            return idByStore.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return idByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        internal readonly StandardPurchasingModule module;

        ConfigurationBuilder(StandardPurchasingModule module)
        {
            this.module = module;
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Only first is used, and it is replaced by the shared module when it is not a
            // StandardPurchasingModule; the modules in rest are ignored, whereas Unity IAP's
            // ConfigurationBuilder registers every module passed.
            return new ConfigurationBuilder(first as StandardPurchasingModule ?? StandardPurchasingModule.Instance());
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs != null ? storeIDs.IdFor(module.StoreName) : null;
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, string.IsNullOrEmpty(storeId) ? id : storeId, type));
            return this;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;

        StandardPurchasingModule(AppStore store)
        {
            appStore = store;
        }

        // The game is the Android build, which runs on Google Play.
        public static StandardPurchasingModule Instance()
        {
            return Instance(AppStore.GooglePlay);
        }

        public static StandardPurchasingModule Instance(AppStore androidStore)
        {
            if (instance == null) instance = new StandardPurchasingModule(androidStore);
            return instance;
        }

        public AppStore appStore { get; }

        internal string StoreName
        {
            get
            {
                switch (appStore)
                {
                    case AppStore.AmazonAppStore: return "AmazonApps";
                    case AppStore.AppleAppStore: return "AppleAppStore";
                    case AppStore.MacAppStore: return "MacAppStore";
                    default: return "GooglePlay";
                }
            }
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null || builder == null) return;
            StandInStore store = new StandInStore(listener, builder);
            SdkCallbacks.NextFrame(store.Initialized);
        }
    }

    // The store behind the controller: it knows the configured products and answers purchases.
    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly ProductCollection collection;
        readonly string storeName;
        static int transactionCount;

        public StandInStore(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            storeName = builder.module.StoreName;
            collection = new ProductCollection(builder.products.Select(d => new Product(d, StandIn.Billing.MetadataFor(d))).ToArray());
        }

        public ProductCollection products => collection;

        internal void Initialized()
        {
            if (collection.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(this, this);
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null) return;
            bool paid = StandIn.Billing.TakePaidSwitch();
            SdkCallbacks.NextFrame(() =>
            {
                if (!paid || !product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, paid ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.UserCancelled);
                    return;
                }
                transactionCount++;
                product.transactionID = "GPA.0000-standin-" + transactionCount.ToString("D4");
                product.receipt = Receipt(product);
                StandIn.Billing.paidPurchases.Add(product.definition.id);
                PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                if (result == PurchaseProcessingResult.Complete) ClearTransaction(product);
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null) ClearTransaction(product);
        }

        static void ClearTransaction(Product product)
        {
            product.receipt = null;
            product.transactionID = null;
        }

        // A Unity IAP receipt: {Store, TransactionID, Payload}; for Google Play the payload holds the
        // purchase data JSON and its signature.
        string Receipt(Product product)
        {
            string purchaseData = "{\"orderId\":\"" + product.transactionID + "\",\"packageName\":\"" + Application.identifier
                + "\",\"productId\":\"" + product.definition.storeSpecificId + "\",\"purchaseTime\":"
                + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0,\"purchaseToken\":\"standin-token-"
                + product.transactionID + "\"}";
            // The signature field is empty, unlike a real Google Play receipt, whose payload
            // carries the store's signature of the purchase data JSON, so a signature check on
            // this receipt has nothing to verify.
            string payload = "{\"json\":" + Quote(purchaseData) + ",\"signature\":\"\"}";
            return "{\"Store\":\"" + storeName + "\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":" + Quote(payload) + "}";
        }

        static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        // Nothing was bought before, so there is nothing to restore.
        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null) SdkCallbacks.NextFrame(() => callback(true));
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing.StandIn
{
    // Stand-in-only switches for tests; the game never touches them.
    public static class Billing
    {
        // One-shot: the next InitiatePurchase goes through as paid instead of being cancelled.
        public static bool NextPurchasePaid;

        // A host reset starts a new run: the switch is off and the record empty.
        static Billing()
        {
            UnityEngine.StandIn.Host.Resetting += () =>
            {
                NextPurchasePaid = false;
                paidPurchases.Clear();
                prices.Clear();
            };
        }

        // Product ids that went through as paid, in order.
        internal static readonly List<string> paidPurchases = new List<string>();
        public static IReadOnlyList<string> PaidPurchases => paidPurchases;

        static readonly Dictionary<string, KeyValuePair<decimal, string>> prices = new Dictionary<string, KeyValuePair<decimal, string>>();

        // The price the store reports for a product (by product id or store-specific id) from the next
        // initialisation on.
        public static void SetPrice(string productId, decimal price, string isoCurrencyCode = "USD")
        {
            prices[productId] = new KeyValuePair<decimal, string>(price, isoCurrencyCode);
        }

        internal static ProductMetadata MetadataFor(ProductDefinition d)
        {
            KeyValuePair<decimal, string> price;
            if (prices.TryGetValue(d.id, out price) || prices.TryGetValue(d.storeSpecificId, out price))
            {
                string text = price.Key.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                return new ProductMetadata(price.Value == "USD" ? "$" + text : text + " " + price.Value, d.id, "", price.Value, price.Key);
            }
            return new ProductMetadata("$0.01", "Fake title for " + d.id, "Fake description", "USD", 0.01m);
        }

        internal static bool TakePaidSwitch()
        {
            bool paid = NextPurchasePaid;
            NextPurchasePaid = false;
            return paid;
        }
    }
}
