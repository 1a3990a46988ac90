/// <summary>
/// Result of an interstitial ad call: Closed or NotReady.
/// </summary>
public enum InterstitialAdsResult
{
    Closed,
    NotReady
}
