// Stand-in for UnityEngine.Monetization.ShowAdFinishCallback (Unity Ads 3): told how an ad ended.
namespace UnityEngine.Monetization
{
    public delegate void ShowAdFinishCallback(ShowResult finishState);
}
