/*
 * Ad provider built on Unity Monetization that shows interstitial and rewarded placements and
 * reports each outcome through the base class callbacks. Construction initialises the service with
 * test mode off, except in the editor, where initialisation is skipped. Each show call first
 * checks that the placement is ready and reports NotReady at once if it is not. Otherwise ShowAds
 * plays the placement and the matching handler maps the result.
 */
using UnityEngine;
using UnityEngine.Monetization;

public class UnityAdsManager : BaseAdsManager
{
    public UnityAdsManager()
    {
        if (Application.isEditor)
            return;

        bool testMode = false;
        Monetization.Initialize(Configs.UnityGameID, testMode);
    }

    #region Public
    public override bool IsVideoLoaded
    {
        get
        {
            return Monetization.IsReady(Configs.UnityRewardedVideoID);
        }
    }

    public override bool IsInterstitialLoaded
    {
        get
        {
            return Monetization.IsReady(Configs.UnityInterstitialID);
        }
    }
    
    public override void ShowInterstitial()
    {
        if (Monetization.IsReady(Configs.UnityInterstitialID))
        {
            ShowAds(HandleInterstitialShowResult, Configs.UnityInterstitialID);
        }
        else
        {
            InterstitialCallback.SafeInvoke(InterstitialAdsResult.NotReady);
        }
    }

    private void HandleInterstitialShowResult(ShowResult result)
    {
        // Finished and skipped both count as closed; any other result reports NotReady.
        if (result == ShowResult.Finished || result == ShowResult.Skipped)
            InterstitialCallback.SafeInvoke(InterstitialAdsResult.Closed);
        else
            InterstitialCallback.SafeInvoke(InterstitialAdsResult.NotReady);
    }

    public override void ShowRewarded()
    {
        if (Monetization.IsReady(Configs.UnityRewardedVideoID))
        {
            ShowAds(HandleVideoShowResult, Configs.UnityRewardedVideoID);
        }
        else
        {
            VideoCallback.SafeInvoke(VideoAdsResult.NotReady);
        }
    }

    private void HandleVideoShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished video grants the reward; a skipped one reports Canceled.
            case ShowResult.Finished: VideoCallback.SafeInvoke(VideoAdsResult.Rewarded); break;
            case ShowResult.Skipped: VideoCallback.SafeInvoke(VideoAdsResult.Canceled); break;
            default: VideoCallback.SafeInvoke(VideoAdsResult.NotReady); break;
        }
    }
    #endregion

    #region Private
    private void ShowAds(Callback<ShowResult> resultHandle, string id)
    {
        var showAdCallbacks = new ShowAdCallbacks {
            finishCallback = delegate(ShowResult result) {
                resultHandle.SafeInvoke(result);
            }
        };

        // The placement is cast with as, so content of another type yields null here.
        ShowAdPlacementContent ad = Monetization.GetPlacementContent(id) as ShowAdPlacementContent;
        ad.Show(showAdCallbacks);
    }
    #endregion
}
