// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that is not rebuilt. The store
// initialises with the products the builder added, none owned. A purchase is answered at the next
// frame, as a store answers after its dialog: declined (OnPurchaseFailed) unless a test's own call
// has marked it paid with UnityPurchasing.MarkPaid; a paid purchase goes through ProcessPurchase as
// the store would, and a paid non-consumable stays owned for the rest of the run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum FakeStoreUIMode
    {
        Default,
        StandardUser
    }

    public enum AndroidStore
    {
        NotSpecified,
        GooglePlay
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        UserCancelled,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) storeIds[store] = id;
        }

        public IEnumerator GetEnumerator() => storeIds.GetEnumerator();
    }

    public interface IStoreConfiguration { }

    public interface IMicrosoftConfiguration : IStoreConfiguration
    {
        bool useMockBillingSystem { get; set; }
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode;
        /// <summary>
        /// Always NotSpecified, unlike Unity, where it reports the store the build targets.
        /// </summary>
        public AndroidStore androidStore => AndroidStore.NotSpecified;

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder : IMicrosoftConfiguration, IGooglePlayConfiguration
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public bool useMockBillingSystem { get; set; }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public T Configure<T>() where T : IStoreConfiguration => (T)(object)this;

        public void SetPublicKey(string key) { }

        /// <summary>
        /// The store IDs are ignored and the product is known only by id, unlike Unity, which maps
        /// store-specific IDs.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// A fixed price for every product, unlike Unity, where the store supplies the localised
        /// price.
        /// </summary>
        public string localizedPriceString { get; } = "$0.99";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true, unlike Unity, where it follows what the store reports.
        /// </summary>
        public bool availableToPurchase => true;
        public bool hasReceipt => receipt != null;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly HashSet<string> owned = new HashSet<string>();
        static int transactions;

        /// <summary>For tests only: the next purchase of this product is paid.</summary>
        public static void MarkPaid(string productId) => paid.Add(productId);

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (ProductDefinition definition in builder.products)
            {
                store.products.all.Add(new Product(definition) { receipt = owned.Contains(definition.id) ? "owned" : null });
            }
            // OnInitialized is called before Initialize returns, unlike Unity, where
            // initialisation completes asynchronously.
            listener.OnInitialized(store, store);
        }

        internal static void Reset()
        {
            paid.Clear();
            owned.Clear();
            transactions = 0;
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public ProductCollection products { get; } = new ProductCollection();

            public Store(IStoreListener listener) { this.listener = listener; }

            public void InitiatePurchase(Product product) => ((MonoBehaviour)listener).StartCoroutine(Answer(product));

            IEnumerator Answer(Product product)
            {
                yield return null;
                if (!paid.Remove(product.definition.id))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    yield break;
                }
                product.transactionID = "transaction-" + ++transactions;
                product.receipt = "receipt-" + transactions;
                if (product.definition.type == ProductType.NonConsumable) owned.Add(product.definition.id);
                PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                if (result == PurchaseProcessingResult.Complete && product.definition.type == ProductType.Consumable) product.receipt = null;
            }

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            /// <summary>
            /// The callback is never stored or called, unlike Unity, which calls it when an Apple
            /// purchase is deferred.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

            /// <summary>The purchases are already known to this store: nothing comes back.</summary>
            public void RestoreTransactions(Action<bool> callback) => callback(true);
        }
    }
}
