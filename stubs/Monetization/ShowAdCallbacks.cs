// Stand-in for UnityEngine.Monetization.ShowAdCallbacks (Unity Ads 3): what to call when an ad ends.
namespace UnityEngine.Monetization
{
    public class ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }
}
