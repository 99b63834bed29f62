// Stand-in for Unity IAP (UnityEngine.Purchasing): the billing stand-in. EVERY PURCHASE IS ANSWERED UNPAID: InitiatePurchase
// reports OnPurchaseFailed (PaymentDeclined) and nothing is bought. Only a test's own call, StandInStore.ApproveNextPurchaseForTest,
// makes the next purchase of one product succeed (ProcessPurchase with the receipt the test gives).
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Imitates Unity IAP types so that code written against IStoreListener can run.
    /// UnityPurchasing.Initialize turns the ConfigurationBuilder's product list into a
    /// StandInStore, and that store's InitiatePurchase reports back to the same listener.
    /// </summary>
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0,
        ExistingPurchasePending = 1,
        ProductUnavailable = 2,
        SignatureInvalid = 3,
        UserCancelled = 4,
        PaymentDeclined = 5,
        DuplicateTransaction = 6,
        Unknown = 7
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0,
        Pending = 1
    }

    public enum FakeStoreUIMode
    {
        Default = 0,
        StandardUser = 1,
        DeveloperUser = 2
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> m_Products;

        internal ProductCollection(List<Product> products)
        {
            m_Products = products;
        }

        public Product[] all
        {
            get { return m_Products.ToArray(); }
        }

        public Product WithID(string id)
        {
            foreach (Product p in m_Products)
            {
                if (p.definition.id == id)
                {
                    return p;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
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
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules passed in are ignored, so useFakeStoreUIMode and other module settings
            // have no effect. In Unity IAP the module chooses the store that is used.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode;
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public static class UnityPurchasing
    {
        // Reports OnInitialized at once with a store that holds the configured products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in builder.m_Products)
            {
                products.Add(new Product(d));
            }
            listener.OnInitialized(new StandInStore(listener, new ProductCollection(products)), new StandInExtensions());
        }
    }

    class StandInExtensions : IExtensionProvider
    {
    }

    // The store: answers every purchase unpaid, unless a test approved it.
    public class StandInStore : IStoreController
    {
        static readonly Dictionary<string, string> s_ApprovedForTest = new Dictionary<string, string>();
        static int s_NextTransaction = 1;
        readonly IStoreListener m_Listener;
        readonly ProductCollection m_Products;

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            m_Listener = listener;
            m_Products = products;
        }

        // FOR TESTS ONLY: the next purchase of productId succeeds with this receipt (once).
        public static void ApproveNextPurchaseForTest(string productId, string receipt)
        {
            s_ApprovedForTest[productId] = receipt;
        }

        public ProductCollection products
        {
            get { return m_Products; }
        }

        public void InitiatePurchase(string productId)
        {
            Product p = m_Products.WithID(productId);
            if (p == null)
            {
                p = new Product(new ProductDefinition(productId, ProductType.Consumable));
                m_Listener.OnPurchaseFailed(p, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            InitiatePurchase(p);
        }

        public void InitiatePurchase(Product product)
        {
            string receipt;
            if (s_ApprovedForTest.TryGetValue(product.definition.id, out receipt))
            {
                s_ApprovedForTest.Remove(product.definition.id);
                product.receipt = receipt;
                product.transactionID = "test-" + (s_NextTransaction++);
                // The PurchaseProcessingResult that is returned is dropped, so returning Pending
                // changes nothing. In Unity IAP a Pending purchase stays open until it is
                // confirmed.
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                return;
            }
            m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
