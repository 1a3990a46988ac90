// Stand-in for UnityEngine.Purchasing.ProductMetadata (Unity IAP): the store's texts of a product; the stand-in store gives none.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get { return string.Empty; } }

        public string localizedTitle { get { return string.Empty; } }

        public string localizedDescription { get { return string.Empty; } }
    }
}
