// Stand-in for UnityEngine.Purchasing.InitializationFailureReason (Unity IAP): the stand-in store never fails to start.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
    }
}
