// Stand-in for UnityEngine.Purchasing.StandardPurchasingModule (Unity IAP): the platform's store module.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }
}
