/// <summary>
/// How a video ad ended; IsRewarded counts only Rewarded as earning.
/// </summary>
public enum VideoAdsResult
{
    Rewarded,
    Canceled,
    NotReady,
    Failed
}
