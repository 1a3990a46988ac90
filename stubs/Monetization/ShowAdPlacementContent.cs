// Stand-in for UnityEngine.Monetization.ShowAdPlacementContent (Unity Ads 3): an ad that can be shown.
namespace UnityEngine.Monetization
{
    public class ShowAdPlacementContent : PlacementContent
    {
        private readonly string _placementId;

        internal ShowAdPlacementContent(string placementId)
        {
            _placementId = placementId;
        }

        /// <summary>Ends the ad the way AdsStandIn.MakeReady said (Failed when not ready); the placement is then not ready.</summary>
        public void Show(ShowAdCallbacks showAdCallbacks)
        {
            ShowResult result;
            if (!AdsStandIn.Ready.TryGetValue(_placementId, out result))
                result = ShowResult.Failed;
            AdsStandIn.Ready.Remove(_placementId);
            showAdCallbacks.finishCallback(result);
        }
    }
}
