// Stand-in for UnityEngine.Purchasing (billing): the store lists the configured products and never takes payment.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IStoreConfiguration { }
    public interface IPurchasingModule { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly Store store = new Store();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules passed in are ignored, and no real store is set up.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            store.all.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }

        /// <summary>
        /// Casts the one store object, so only configuration types it implements work; any other
        /// type throws InvalidCastException.
        /// </summary>
        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)store; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Answers at once, before Initialize returns, and no store is contacted; it fails only
        /// when no product was added.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store s = builder.store;
            s.listener = listener;
            if (s.all.Count == 0)
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else
                listener.OnInitialized(s, s);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
    {
        internal readonly List<Product> all = new List<Product>();
        internal IStoreListener listener;

        public ProductCollection products { get { return new ProductCollection(all.ToArray()); } }
        /// <summary>
        /// No payment is taken: every purchase fails with PaymentDeclined, so ProcessPurchase is
        /// never called.
        /// </summary>
        public void InitiatePurchase(Product product) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }
        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
        /// <summary>
        /// Restores nothing and still reports success; SetPublicKey ignores its key.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { callback(true); }
        public void SetPublicKey(string key) { }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] products) { all = products; }
        public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = storeSpecificId = id;
        }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Fixed metadata: a zero price in USD and the product id as its title, not data from a
        /// store.
        /// </summary>
        public string localizedPriceString = "0.00", localizedTitle, localizedDescription = "(stand-in store)", isoCurrencyCode = "USD";
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get { return true; } }
        /// <summary>
        /// With no real purchase, the transaction ID and receipt are always null.
        /// </summary>
        public string transactionID { get { return null; } }
        public string receipt { get { return null; } }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedTitle = definition.id };
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }
}
