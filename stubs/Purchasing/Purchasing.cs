// Stands in for Unity IAP's billing service: no catalogue (no prices); every purchase is answered unpaid on a later frame.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    // For tests only: a test's own code may set AnswerPaid so purchases answer paid (ProcessPurchase).
    public static class BillingStandIn { public static bool AnswerPaid; }

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition(id, type), metadata = new ProductMetadata() });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata { public string localizedPriceString = ""; }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore { listener = listener, products = new ProductCollection(builder.products) };
            // Initialization always succeeds on a later frame, so OnInitializeFailed is never
            // called.
            StandInRunner.Later(() => listener.OnInitialized(store, store));
        }
    }

    internal class StandInStore : IStoreController, IExtensionProvider
    {
        internal IStoreListener listener;
        public ProductCollection products { get; internal set; }
        /// <summary>
        /// An unknown id passes null on, and the Product overload then throws a
        /// NullReferenceException. Unity IAP instead logs a warning and starts no purchase.
        /// </summary>
        public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }
        public void InitiatePurchase(Product product)
        {
            bool paid = BillingStandIn.AnswerPaid;
            Debug.Log("Billing: purchase " + product.definition.id + (paid ? " (answered paid)" : " (answered unpaid)"));
            StandInRunner.Later(() =>
            {
                // The PurchaseProcessingResult is dropped, so Pending never causes a redelivery.
                // Unity IAP keeps redelivering a pending purchase until it is confirmed.
                if (paid) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }
    }
}
