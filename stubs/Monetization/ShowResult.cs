// Stand-in for UnityEngine.Monetization.ShowResult (Unity Ads 3): how an ad ended.
namespace UnityEngine.Monetization
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
