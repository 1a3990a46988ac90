// Stand-in for UnityEngine.Purchasing.Product (Unity IAP): a product as the store reports it.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
        }

        public bool availableToPurchase { get { return true; } }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; } = new ProductMetadata();
    }
}
