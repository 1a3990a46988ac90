// Stand-in for UnityEngine.Purchasing.AppleAppStore (Unity IAP): the App Store's name.
namespace UnityEngine.Purchasing
{
    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }
}
