// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with the catalog's products where every purchase is declined unless a test sets StandInStore.TestPays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        internal ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get; private set; }
        internal ProductMetadata(decimal price, string currency) { localizedPrice = price; isoCurrencyCode = currency; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always true in this stub; in Unity IAP it is false for a product that the store did not
        /// return as purchasable.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        internal Product(ProductDefinition d, ProductMetadata m) { definition = d; metadata = m; }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> m_byId = new Dictionary<string, Product>();
        internal void Add(Product p) { m_byId[p.definition.id] = p; }
        internal int Count { get { return m_byId.Count; } }
        public Product WithID(string id) { Product p; return id != null && m_byId.TryGetValue(id, out p) ? p : null; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public class IDs
    {
        internal readonly Dictionary<string, string> m_byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) m_byStore[s] = id; }
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
        /// <summary>
        /// Stored but never read in this stub, which shows no fake-store dialog in any mode.
        /// </summary>
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public static StandardPurchasingModule Instance() { return s_instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();
        /// <summary>
        /// The module argument is ignored here, and each call gives a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId;
            // Only an ID given for the store name StandInStore is used here; IDs given for any
            // real store are ignored, and the product id is used in their place.
            if (storeIDs == null || !storeIDs.m_byStore.TryGetValue(StandInStore.Name, out storeId)) storeId = id;
            m_products.RemoveAll(p => p.id == id);
            m_products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener);
            foreach (ProductDefinition d in builder.m_products)
            {
                // Price and currency come from the local catalog file, not from a store. The
                // catalog is read again for each product, and a product missing from it gets price
                // 0 and an empty currency.
                ProductCatalogItem item = ProductCatalog.LoadDefaultCatalog().Find(d.id);
                store.products.Add(new Product(d, item == null ? new ProductMetadata(0, "") : new ProductMetadata(item.price, item.currency)));
            }
            if (store.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(store, store);
        }
    }

    // The store that the game talks to. Nothing is ever charged: a purchase is declined (PaymentDeclined) unless a test's own call has set TestPays.
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool TestPays;
        internal const string Name = "StandInStore";
        readonly IStoreListener m_listener;
        readonly ProductCollection m_products = new ProductCollection();
        internal StandInStore(IStoreListener listener) { m_listener = listener; }

        public ProductCollection products { get { return m_products; } }

        public void InitiatePurchase(Product product)
        {
            // The value ProcessPurchase returns is dropped, so a Pending purchase is never
            // delivered again. This controller also has no ConfirmPendingPurchase, unlike Unity
            // IAP's.
            if (TestPays) m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            else m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension { return this is T ? (T)(object)this : default(T); }

        // Nothing was ever bought here, so there is nothing to restore: it succeeds at once.
        public void RestoreTransactions(Action<bool> callback) { callback(true); }
    }

    public class StoreID
    {
        public string store { get; internal set; }
        public string id { get; internal set; }
    }

    public class ProductCatalogItem
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
        public ICollection<StoreID> allStoreIDs { get; internal set; }
        internal decimal price;
        internal string currency;
    }

    // The product list, read from Purchasing/IAPProductCatalog.json beside the program: {"products":[{"id","type","price","currency","storeIDs":[{"store","id"}]}]}.
    public class ProductCatalog
    {
        readonly List<ProductCatalogItem> m_items = new List<ProductCatalogItem>();
        public ICollection<ProductCatalogItem> allProducts { get { return m_items; } }

        internal ProductCatalogItem Find(string id) { return m_items.Find(i => i.id == id); }

        public static ProductCatalog LoadDefaultCatalog()
        {
            ProductCatalog c = new ProductCatalog();
            string path = Path.Combine(AppContext.BaseDirectory, "Purchasing", "IAPProductCatalog.json");
            if (!File.Exists(path)) return c;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonElement p in doc.RootElement.GetProperty("products").EnumerateArray())
                {
                    ProductCatalogItem item = new ProductCatalogItem { allStoreIDs = new List<StoreID>() };
                    item.id = p.GetProperty("id").GetString();
                    item.type = (ProductType)Enum.Parse(typeof(ProductType), p.GetProperty("type").GetString());
                    JsonElement v;
                    if (p.TryGetProperty("price", out v)) item.price = v.GetDecimal();
                    item.currency = p.TryGetProperty("currency", out v) ? v.GetString() : "";
                    if (p.TryGetProperty("storeIDs", out v))
                        foreach (JsonElement s in v.EnumerateArray())
                            item.allStoreIDs.Add(new StoreID { store = s.GetProperty("store").GetString(), id = s.GetProperty("id").GetString() });
                    c.m_items.Add(item);
                }
            }
            return c;
        }
    }
}
