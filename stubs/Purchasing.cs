// Stand-in for the in-app purchasing service: Initialize hands the products back; a purchase
// answers unpaid (OnPurchaseFailed) unless a test's own call approved the next one, which then
// reaches ProcessPurchase.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, ProductUnavailable, UserCancelled, Unknown }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class ProductDefinition { public string id; public ProductType type; }
    public class ProductMetadata { public string localizedPriceString = string.Empty; }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool approveNext;

        /// <summary>Test call only: the next purchase is paid.</summary>
        public static void ApproveNextPurchase() => approveNext = true;
        internal static void Reset() => approveNext = false;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store(listener, builder.products), new Extensions());

        class Extensions : IExtensionProvider { }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(Product product)
            {
                bool paid = approveNext;
                approveNext = false;
                Debug.Log("[store] purchase " + product.definition.id + (paid ? ": paid" : ": unpaid"));
                if (paid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
