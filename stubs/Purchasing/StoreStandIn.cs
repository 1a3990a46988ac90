// Stand-in for the platform store behind Unity IAP: no purchase is paid unless a test's own call approves the next one.
using System;

namespace UnityEngine.Purchasing
{
    public sealed class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static bool _approveNext;

        private readonly IStoreListener _listener;
        private readonly ProductCollection _products;

        internal StoreStandIn(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            _products = products;
        }

        // stand-in: a test's own call; the next purchase, once, goes through (ProcessPurchase).
        public static void ApproveNextPurchase()
        {
            _approveNext = true;
        }

        public ProductCollection products
        {
            get { return _products; }
        }

        /// <summary>Unpaid (OnPurchaseFailed, PaymentDeclined), unless ApproveNextPurchase was called; the
        /// store answers at the end of the frame.</summary>
        public void InitiatePurchase(Product product)
        {
            bool approved = _approveNext;
            _approveNext = false;
            EngineLoop.Later(() =>
            {
                if (approved)
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        /// <summary>There is nothing to restore: the restore did not happen.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(false);
        }
    }
}
