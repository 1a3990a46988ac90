using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end of a lost stage: a rewarded video revives the hero where he fell; home, or the back key,
/// goes back to the map.
/// </summary>
public class LoseTruckUI : PopupBehaviour
{
    [SerializeField]
    private Button _btnRevive;
    [SerializeField]
    private Button _btnHome;

    protected override void Awake()
    {
        base.Awake();

        _btnRevive.onClick.AddListener(OnClickRevive);
        _btnHome.onClick.AddListener(OnClickHome);
    }

    public override void Close()
    {
        OnClickHome();
    }

    private void OnClickRevive()
    {
        MainGame.Instance.ShowRewardedVideo(OnRewardedVideo);
    }

    /// <summary>
    /// A video watched to the end revives the hero and closes the screen; otherwise the screen
    /// stays with a message.
    /// </summary>
    private void OnRewardedVideo(VideoAdsResult result)
    {
        if (result.IsRewarded())
        {
            MainGame.ReviveAds = true;
            MainGame.Instance.OnRevive();
            base.Close();
        }
        else if (result == VideoAdsResult.Canceled)
        {
            Manager.ShowMessage(Configs.TextVideoCanceled);
        }
        else
        {
            Manager.ShowMessage(Configs.TextAdsNotReady);
        }
    }

    private void OnClickHome()
    {
        TransitionManager.LoadStageSelection();
    }
}
