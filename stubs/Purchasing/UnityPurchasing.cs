// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP): starting the store.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>Answers at once with the builder's products, on sale but with no store price string.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreStandIn store = new StoreStandIn(listener, new ProductCollection(builder._products.ToArray()));
            listener.OnInitialized(store, store);
        }
    }
}
