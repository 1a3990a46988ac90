// Stand-in for UnityEngine.Purchasing.IDs (Unity IAP): a product's id in each store.
namespace UnityEngine.Purchasing
{
    public class IDs
    {
        /// <summary>The stand-in's one store knows each product by its own id, so these are not kept.</summary>
        public void Add(string id, params string[] stores)
        {
        }
    }
}
