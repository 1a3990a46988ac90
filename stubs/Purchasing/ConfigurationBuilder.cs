// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder (Unity IAP): the products the game will sell.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<Product> _products = new List<Product>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the id is kept; Unity IAP also records the product type and the store ids.
            _products.Add(new Product(id));
            return this;
        }
    }
}
