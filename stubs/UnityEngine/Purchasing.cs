// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that never takes payment; every purchase is answered unpaid (PaymentDeclined).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public string receipt { get; }
        internal Product(ProductDefinition d) { definition = d; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The product type is ignored in this stub; Unity IAP keeps it as part of the product
        /// definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        }

        sealed class Extensions : IExtensionProvider { }

        // The billing service: knows the products it was given and never takes the payment.
        sealed class Store : IStoreController
        {
            readonly IStoreListener listener;
            readonly List<ProductDefinition> products;
            public Store(IStoreListener l, List<ProductDefinition> p) { listener = l; products = p; }

            /// <summary>
            /// Unlike Unity IAP, which opens the store's purchase flow for a known product, this
            /// stub never calls ProcessPurchase: a known id fails with PaymentDeclined and an
            /// unknown id fails with ProductUnavailable.
            /// </summary>
            public void InitiatePurchase(string productId)
            {
                var d = products.Find(p => p.id == productId);
                listener.OnPurchaseFailed(new Product(d ?? new ProductDefinition(productId)),
                    d == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
