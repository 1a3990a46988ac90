// Stand-in for UnityEngine.Purchasing.PurchaseFailureReason (Unity IAP): why a purchase failed.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }
}
