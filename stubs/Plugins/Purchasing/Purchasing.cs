// Plain stand-in, written for this project, for the store API UnityEngine.Purchasing (Unity IAP), members as the
// game calls them. The store is configured and lists its products, but it answers UNPAID: a purchase the program
// starts is always declined. Only a test may complete one, through UnityPurchasing.TestApprove.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    /// <summary>Store-specific names of one product: pairs (id, store name).</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> m_ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, string store)
        {
            m_ids.Add(new KeyValuePair<string, string>(id, store));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class StandardPurchasingModule
    {
        static StandardPurchasingModule s_instance;

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return s_instance ?? (s_instance = new StandardPurchasingModule());
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        // The stand-in store has no store-specific names: storeSpecificId is the id. A repeated id is kept once.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            if (m_products.Find(p => p.id == id) == null)
            {
                m_products.Add(new ProductDefinition(id, id, type));
            }
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    /// <summary>One fixed plain price for every product; no store is asked.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get { return "$0.99"; } }
        public decimal localizedPrice { get { return 0.99m; } }
        public string isoCurrencyCode { get { return "USD"; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get { return true; } }

        /// <summary>Null until a (test-approved) purchase.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] m_all;

        internal ProductCollection(Product[] all)
        {
            m_all = all;
        }

        public Product[] all { get { return m_all; } }

        public Product WithID(string id)
        {
            return Array.Find(m_all, p => p.definition.id == id);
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

    public static class UnityPurchasing
    {
        static StandInStore s_store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.m_products.Count == 0)
            {
                Debug.Log("[Purchasing stand-in] no products configured");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = builder.m_products.ConvertAll(d => new Product(d)).ToArray();
            s_store = new StandInStore(listener, new ProductCollection(products));
            Debug.Log("[Purchasing stand-in] store initialized with " + products.Length + " products; purchases are declined");
            listener.OnInitialized(s_store, s_store);
        }

        /// <summary>
        /// FOR TESTS ONLY; nothing in the program calls it. Completes a purchase of productId as the store would after
        /// payment: gives the product a receipt (JSON with Store, TransactionID and a Payload holding json and
        /// signature), marks that receipt as valid for CrossPlatformValidator, and hands the purchase to the listener's
        /// ProcessPurchase, whose answer it returns. A Pending answer stays pending until ConfirmPendingPurchase.
        /// </summary>
        public static PurchaseProcessingResult TestApprove(string productId, string transactionId, string purchaseToken)
        {
            if (s_store == null)
            {
                throw new InvalidOperationException("UnityPurchasing.TestApprove: the store is not initialized");
            }
            var product = s_store.products.WithID(productId);
            if (product == null)
            {
                throw new ArgumentException("UnityPurchasing.TestApprove: no product " + productId);
            }
            var json = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "orderId", transactionId }, { "productId", productId }, { "purchaseToken", purchaseToken }
            });
            var payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", string.Empty } });
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", "GooglePlay" }, { "TransactionID", transactionId }, { "Payload", payload }
            });
            Security.TestReceipts.Approve(product.receipt, new Security.GooglePlayReceipt(productId, transactionId, purchaseToken, DateTime.UtcNow));

            var result = s_store.m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Pending)
            {
                s_store.m_pending.Add(productId);
            }
            return result;
        }

        /// <summary>FOR TESTS ONLY: whether a test-approved purchase of productId still waits for ConfirmPendingPurchase.</summary>
        public static bool TestIsPending(string productId)
        {
            return s_store != null && s_store.m_pending.Contains(productId);
        }

        sealed class StandInStore : IStoreController, IExtensionProvider
        {
            internal readonly IStoreListener m_listener;
            internal readonly HashSet<string> m_pending = new HashSet<string>();
            readonly ProductCollection m_products;

            public StandInStore(IStoreListener listener, ProductCollection products)
            {
                m_listener = listener;
                m_products = products;
            }

            public ProductCollection products { get { return m_products; } }

            // Unpaid: whatever is asked for, the payment is declined.
            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Debug.LogWarning("[Purchasing stand-in] InitiatePurchase: no product");
                    return;
                }
                Debug.Log("[Purchasing stand-in] purchase of " + product.definition.id + " declined: no billing here");
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (product != null && m_pending.Remove(product.definition.id))
                {
                    Debug.Log("[Purchasing stand-in] purchase of " + product.definition.id + " confirmed");
                }
            }
        }
    }
}
