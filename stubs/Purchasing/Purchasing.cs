// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initialises with the added products and answers every purchase unpaid, unless a test approved the next one.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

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
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "$0.01";     // the price Unity's fake store shows
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true in this stub; in Unity IAP it is false for products the store did not
        /// return.
        /// </summary>
        public bool availableToPurchase => true;
        public bool hasReceipt { get; internal set; }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly Product[] products;
        internal ProductCollection(IEnumerable<Product> products) { this.products = products.ToArray(); }
        public Product[] all => products;
        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public static class UnityPurchasing
    {
        internal static bool approveNext;

        // For tests only: the next InitiatePurchase ends in ProcessPurchase instead of OnPurchaseFailed.
        public static void ApproveNextPurchase() => approveNext = true;

        // OnInitialized comes on the main thread in the next frame, as the store answers asynchronously.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization always succeeds in this stub; the real store can call
            // OnInitializeFailed, for example with NoProductsAvailable when no product is found.
            var controller = new StoreController(listener, builder.products.Select(d => new Product(d)));
            Loop.Post(() => listener.OnInitialized(controller, new ExtensionProvider()));
        }
    }

    class StoreController : IStoreController
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; }

        public StoreController(IStoreListener listener, IEnumerable<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public void InitiatePurchase(string productId) => InitiatePurchase(products.WithID(productId));

        // Unpaid: PaymentDeclined, unless approved by UnityPurchasing.ApproveNextPurchase.
        public void InitiatePurchase(Product product)
        {
            bool approved = UnityPurchasing.approveNext;
            UnityPurchasing.approveNext = false;
            Debug.Log("Purchasing: " + product?.definition.id + (approved ? " approved" : " declined"));
            Loop.Post(() =>
            {
                if (approved && product != null) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }
    }

    class ExtensionProvider : IExtensionProvider, IAppleExtensions
    {
        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;

        /// <summary>
        /// Always reports failure a frame later and replays no purchases; Apple's restore reports
        /// success and sends restored purchases through ProcessPurchase.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => Loop.Post(() => callback(false));
    }
}
