using UnityEngine;

/// <summary>
/// Game-side entry to ads: passes requests to the backend of the remote-config ad network, shows
/// the not-ready message and keeps the interstitial cool-downs.
/// </summary>
public static class AdsManager
{
    /// <summary>
    /// The base backend has no ads; Init replaces it.
    /// </summary>
    private static BaseAdsManager _manager = new BaseAdsManager();

    /// <summary>
    /// Unscaled time of the last interstitial shown; negative while none has been.
    /// </summary>
    private static float _lastInterstitialTime = -1f;

    #region Properties
    public static bool IsVideoLoaded
    {
        get { return _manager.IsVideoLoaded; }
    }

    public static bool IsInterstitialLoaded
    {
        get { return _manager.IsInterstitialLoaded; }
    }
    #endregion

    #region Public
    /// <summary>
    /// Manager.AdsNetwork names the backend; its remote default "admob" has no backend in this
    /// build, so Unity Ads serves every network. The fetch updates the cool-downs.
    /// </summary>
    public static void Init()
    {
        _manager = new UnityAdsManager();
        Manager.FetchAdsConfig(null);
    }

    /// <summary>
    /// The callback gets the outcome; a video that is not ready shows the message first when asked.
    /// </summary>
    public static void ShowRewardedVideo(Callback<VideoAdsResult> callback, bool showNotReadyMessage = true)
    {
        _manager.VideoCallback = result =>
        {
            if (result == VideoAdsResult.NotReady && showNotReadyMessage)
            {
                Manager.ShowMessage(Configs.TextAdsNotReady);
            }
            callback.SafeInvoke(result);
        };
        _manager.ShowRewarded();
    }

    /// <summary>
    /// Calls back only when the video was watched to the end.
    /// </summary>
    public static void ShowRewardedVideo(Callback onRewarded, bool showNotReadyMessage)
    {
        ShowRewardedVideo(result =>
        {
            if (result.IsRewarded())
            {
                onRewarded.SafeInvoke();
            }
        }, showNotReadyMessage);
    }

    /// <summary>
    /// An enforced ad: skipped when bought off, before Manager.StartCoolDown seconds of play, or
    /// within Manager.MinCoolDown seconds of the last one. onClosed runs in every case.
    /// </summary>
    public static void ShowInterstitial(Callback onClosed)
    {
        float now = Time.unscaledTime;
        bool coolingDown = _lastInterstitialTime < 0f
            ? now < Manager.StartCoolDown
            : now - _lastInterstitialTime < Manager.MinCoolDown;
        if (GamePrefs.NoEnforcedAds || coolingDown)
        {
            onClosed.SafeInvoke();
            return;
        }

        _manager.InterstitialCallback = result =>
        {
            if (result == InterstitialAdsResult.Closed)
            {
                _lastInterstitialTime = Time.unscaledTime;
            }
            onClosed.SafeInvoke();
        };
        _manager.ShowInterstitial();
    }
    #endregion
}
