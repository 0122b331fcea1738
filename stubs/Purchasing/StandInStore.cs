// Stand-in for the Unity IAP store: the store controller; purchases are declined unless a test approved the next one.
using System;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public class StandInStore : IStoreController, IExtensionProvider
    {
        static bool ms_approveNext;
        static bool ms_duplicateNext;
        static int ms_transaction;

        readonly IStoreListener m_listener;

        static StandInStore()
        {
            PlayerLoop.OnReset += () => ms_approveNext = ms_duplicateNext = false;
        }

        // Stand-in only: the next purchase is paid. Tests call this; nothing else does.
        public static void ApproveNextPurchase()
        {
            ms_approveNext = true;
        }

        // Stand-in only: the next purchase is answered as a duplicate of an earlier unconfirmed one (still unpaid). Tests call this.
        public static void DuplicateNextPurchase()
        {
            ms_duplicateNext = true;
        }

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            m_listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(products.WithID(productId) ?? new Product { definition = new ProductDefinition(productId, productId, ProductType.Consumable), metadata = new ProductMetadata() });
        }

        public void InitiatePurchase(Product product)
        {
            bool approved = ms_approveNext;
            PurchaseFailureReason reason = ms_duplicateNext ? PurchaseFailureReason.DuplicateTransaction : PurchaseFailureReason.PaymentDeclined;
            ms_approveNext = ms_duplicateNext = false;
            Debug.Log("Store purchase " + product.definition.id + (approved ? " approved" : " declined"));
            if (!approved)
            {
                PlayerLoop.Post(() => m_listener.OnPurchaseFailed(product, reason));
                return;
            }
            ms_transaction++;
            string id = "GPA.standin-" + ms_transaction;
            string payload = JsonSerializer.Serialize(new { orderId = id, productId = product.definition.storeSpecificId, purchaseToken = "standin-token-" + ms_transaction + "-" + product.definition.id });
            product.transactionID = id;
            product.receipt = JsonSerializer.Serialize(new { Store = AppStore.GooglePlay, TransactionID = id, Payload = payload });
            PlayerLoop.Post(() => m_listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        public void ConfirmPendingPurchase(Product product)
        {
            Debug.Log("Store confirmed pending purchase " + (product == null ? "null" : product.definition.id));
        }
    }
}
