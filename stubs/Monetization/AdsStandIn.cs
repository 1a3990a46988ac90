// Stand-in for the ad network behind Unity Ads: the placements a test's own call made ready, and how their ad ends.
using System.Collections.Generic;

namespace UnityEngine.Monetization
{
    public static class AdsStandIn
    {
        internal static readonly Dictionary<string, ShowResult> Ready = new Dictionary<string, ShowResult>();

        // stand-in: a test's own call; the placement is ready until its next ad, which ends with result.
        public static void MakeReady(string placementId, ShowResult result)
        {
            Ready[placementId] = result;
        }
    }
}
