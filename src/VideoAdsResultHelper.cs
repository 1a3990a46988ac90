public static class VideoAdsResultHelper
{
    /// <summary>
    /// Only a video watched to the end earns its reward.
    /// </summary>
    public static bool IsRewarded(this VideoAdsResult result)
    {
        return result == VideoAdsResult.Rewarded;
    }
}
