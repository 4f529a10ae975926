// Stand-in for Unity IAP (namespace UnityEngine.Purchasing), the store billing service: there is
// no store here, so nothing can be paid. UnityPurchasing.Initialize answers the listener at once:
// OnInitialized with a controller listing the products the builder was given (each available to
// purchase), or OnInitializeFailed(NoProductsAvailable) when it was given none. Every
// InitiatePurchase is answered unpaid: OnPurchaseFailed(product, PaymentDeclined).
// Test switch: only a test sets StandardPurchasingModule.TestAnswersPaid (nothing in src/ or the
// start does); while it is true, InitiatePurchase answers paid instead: the product gets a receipt
// ({"Store":"StandIn","TransactionID":...,"Payload":...}) and the listener's
// ProcessPurchase(PurchaseEventArgs) is called. ConfirmPendingPurchase logs.
// Only the members StorePopupCtrl and ShopItemDataCtrl use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable,
    }

    public class StandardPurchasingModule
    {
        // Test-only: when true, purchases are answered paid (see the file header).
        public static bool TestAnswersPaid;

        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }
    }

    // Store-specific product ids: product id -> store names.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
                m_Ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_Ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The stand-in store has no store of its own, so the generic id is its store id.
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        internal ProductType type;

        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }
        // The purchase receipt; null until the product is bought.
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly Product[] m_Products;

        internal ProductCollection(Product[] products)
        {
            m_Products = products;
        }

        public Product[] all { get { return m_Products; } }

        public Product WithID(string id)
        {
            return m_Products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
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
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("[UnityPurchasing] Initialize: " + string.Join(", ", builder.products.Select(p => p.id).ToArray()));
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var controller = new StandInStoreController(listener, builder.products.Select(d => new Product(d)).ToArray());
            listener.OnInitialized(controller, controller);
        }
    }

    // The controller and extension provider handed to the listener.
    internal class StandInStoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener m_Listener;
        private int m_Transactions;

        internal StandInStoreController(IStoreListener listener, Product[] products)
        {
            m_Listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (!StandardPurchasingModule.TestAnswersPaid)
            {
                Debug.Log("[UnityPurchasing] InitiatePurchase " + product.definition.id + ": unpaid (PaymentDeclined)");
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            m_Transactions++;
            string transaction = "standin-" + m_Transactions;
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"" + transaction + "\"}";
            Debug.Log("[UnityPurchasing] InitiatePurchase " + product.definition.id + ": paid (test switch), " + transaction);
            var result = m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            Debug.Log("[UnityPurchasing] ProcessPurchase " + product.definition.id + " -> " + result);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            Debug.Log("[UnityPurchasing] ConfirmPendingPurchase " + product.definition.id);
        }
    }
}
