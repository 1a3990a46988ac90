// Stand-in for UnityEngine.Purchasing.GooglePlay (Unity IAP): Google Play's name.
namespace UnityEngine.Purchasing
{
    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }
}
