/*
 * Drives the ad flow through AdsManager and Manager after Boot, with AdsStandIn readying an ad
 * placement and fixing how its next showing ends. The tests check that a ready ad is spent only
 * when it is shown, that a reward or purchase follows only a finished video, and that
 * interstitials keep to the start and between-ads cool-downs unless enforced ads are bought off.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;

public class AdsTests : MetaScene
{
    /// <summary>
    /// A null ad leaves nothing ready, so the not-ready message shows only when asked for; a
    /// skipped video gives neither reward nor message.
    /// </summary>
    [Theory]
    [InlineData(null, true, 0, true)]
    [InlineData(null, false, 0, false)]
    [InlineData(ShowResult.Skipped, true, 0, false)]
    [InlineData(ShowResult.Finished, true, 1, false)]
    public void RewardedVideoGrantsOnlyAVideoWatchedToTheEnd(ShowResult? ad, bool showNotReadyMessage, int rewards, bool notReadyMessage)
    {
        Boot();
        SetMessagePopupPrefab();
        if (ad.HasValue)
        {
            AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ad.Value);
        }
        int rewarded = 0;

        AdsManager.ShowRewardedVideo(() => rewarded++, showNotReadyMessage);
        EngineLoop.Run(1f);

        Assert.Equal(rewards, rewarded);
        Assert.Equal(notReadyMessage ? Configs.TextAdsNotReady : null, PopupMessage());
        Assert.False(AdsManager.IsVideoLoaded);
    }

    [Fact]
    public void VideoPricedButtonIsAffordableOnlyWithAnAdAndBuysOnlyWhenTheVideoIsWatched()
    {
        Boot();
        SetMessagePopupPrefab();
        ShopBuyButton button = CreateBuyButton();
        var results = new List<bool>();
        button.Init(new BuyData(BuyType.Video, null), results.Add);
        Button click = button.GetComponent<Button>();

        // With no ad the price is unaffordable and the click reports false; a skipped ad makes it
        // affordable but still reports false; only the finished one buys.
        Assert.False(button.IsAffordable());
        click.onClick.Invoke();
        AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ShowResult.Skipped);
        Assert.True(button.IsAffordable());
        click.onClick.Invoke();
        AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ShowResult.Finished);
        click.onClick.Invoke();
        EngineLoop.Run(1f);

        Assert.Equal(new[] { false, false, true }, results);
        Assert.Null(PopupMessage());
    }

    [Fact]
    public void EnforcedInterstitialWaitsTheStartCoolDownThenTheMinimumBetweenAds()
    {
        Boot();
        int closed = 0;
        AdsStandIn.MakeReady(Configs.UnityInterstitialID, ShowResult.Finished);

        AdsManager.ShowInterstitial(() => closed++);
        Assert.True(AdsManager.IsInterstitialLoaded);
        // One second past the start cool-down, counted on unscaled time since launch, so this
        // request is shown and spends the ad.
        EngineLoop.Run(Manager.StartCoolDown - Time.unscaledTime + 1f);
        AdsManager.ShowInterstitial(() => closed++);
        Assert.False(AdsManager.IsInterstitialLoaded);
        AdsStandIn.MakeReady(Configs.UnityInterstitialID, ShowResult.Skipped);
        // Two seconds short of the minimum gap, so the fresh ad is refused and stays loaded; three
        // more seconds clear the gap.
        EngineLoop.Run(Manager.MinCoolDown - 2f);
        AdsManager.ShowInterstitial(() => closed++);
        Assert.True(AdsManager.IsInterstitialLoaded);
        EngineLoop.Run(3f);
        AdsManager.ShowInterstitial(() => closed++);

        Assert.False(AdsManager.IsInterstitialLoaded);
        // The callback runs on each of the four requests, shown or refused.
        Assert.Equal(4, closed);
    }

    [Fact]
    public void NoInterstitialIsShownOnceEnforcedAdsAreBoughtOff()
    {
        Boot();
        EngineLoop.Run(Manager.StartCoolDown - Time.unscaledTime + 1f);
        GamePrefs.NoEnforcedAds = true;
        AdsStandIn.MakeReady(Configs.UnityInterstitialID, ShowResult.Finished);
        int closed = 0;

        AdsManager.ShowInterstitial(() => closed++);

        // With ads bought off, the request still calls back at once but the ready ad stays
        // unshown.
        Assert.Equal(1, closed);
        Assert.True(AdsManager.IsInterstitialLoaded);
        GamePrefs.NoEnforcedAds = false;
        AdsManager.ShowInterstitial(() => closed++);
        Assert.False(AdsManager.IsInterstitialLoaded);
    }

    [Fact]
    public void AdTimingsComeFromRemoteConfigOnceFetched()
    {
        Boot();
        bool? fetched = null;

        Manager.FetchAdsConfig(ok => fetched = ok);

        // The test polls the callback's result for up to five seconds without stepping frames.
        Assert.True(SpinWait.SpinUntil(() => fetched.HasValue, 5000));
        Assert.True(fetched.Value);
        Assert.Equal(new object[] { 1200f, 60f, 300f, "admob" },
            new object[] { Manager.StartCoolDown, Manager.MinCoolDown, Manager.StageUnlockMinus, Manager.AdsNetwork });
    }
}
