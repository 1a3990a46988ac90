/// <summary>
/// Default ad provider that reports no ads loaded and does nothing on show or banner calls;
/// subclasses override these members and report outcomes through the two public callback fields.
/// </summary>
public class BaseAdsManager
{
    public Callback<VideoAdsResult> VideoCallback;
    public Callback<InterstitialAdsResult> InterstitialCallback;

    #region Properties
    public virtual bool IsVideoLoaded
    {
        get { return false; }
    }

    public virtual bool IsInterstitialLoaded
    {
        get { return false; }
    }
    #endregion

    #region Public methods
    public virtual void RequestAdsManually()
    {
    }

    public virtual void ShowBanner()
    {

    }

    public virtual void HideBanner()
    {

    }

    public virtual void ShowInterstitial()
    {

    }

    public virtual void ShowRewarded()
    {

    }
    #endregion
}
