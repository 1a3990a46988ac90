// Stand-in for UnityEngine.Purchasing.ProductCollection (Unity IAP): the store's products.
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product[] all { get; }

        /// <summary>null when no product has that id.</summary>
        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id)
                    return product;
            }
            return null;
        }
    }
}
