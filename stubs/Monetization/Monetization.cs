// Stand-in for UnityEngine.Monetization.Monetization (Unity Ads 3): the ad service; no ad is ever ready unless a test makes one ready.
namespace UnityEngine.Monetization
{
    public static class Monetization
    {
        private static bool _initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            _initialized = true;
        }

        /// <summary>Only after Initialize, and only for a placement AdsStandIn.MakeReady made ready.</summary>
        public static bool IsReady(string placementId)
        {
            return _initialized && AdsStandIn.Ready.ContainsKey(placementId);
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return new ShowAdPlacementContent(placementId);
        }
    }
}
