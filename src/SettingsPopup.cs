/*
 * A settings popup whose Awake wires its buttons to toggle the saved music and sound flags, open
 * the social page or the app store, and close. The two link actions need a connection: online,
 * they credit the matching mission before opening the link; offline, they only show the internet
 * error message.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingsPopup : PopupBehaviour
{
    [SerializeField] RectTransform _popup;
    [SerializeField] Button _btnMusic, _btnSound;
    [SerializeField] Button _btnLikeUs;
    [SerializeField] Button _btnRateUs;
    [SerializeField] Button _btnClose;
    [SerializeField] Text _txtVersion;

    protected override void Awake()
    {
        base.Awake();

        _btnLikeUs.onClick.AddListener(LikeUs);
        _btnRateUs.onClick.AddListener(RateUs);
        _btnClose.onClick.AddListener(Close);
        _btnMusic.onClick.AddListener(SwitchMusic);
        _btnSound.onClick.AddListener(SwitchSound);

        // Shows the application's version string.
        _txtVersion.text = $"Version {Application.version}";
    }

    /// <summary>
    /// Turned on again, the game's music plays at once rather than from the next stage.
    /// </summary>
    void SwitchMusic() {
        // The flag is flipped first, so the branch below acts on the new value.
        GamePrefs.MusicEnabled = !GamePrefs.MusicEnabled;
        if (GamePrefs.MusicEnabled) {
            SoundManager.PlayMusic(MusicID.BGM);
        }
        else {
            SoundManager.StopMusic();
        }
    }

    void SwitchSound() {
        // Only the saved flag changes here; nothing is started or stopped.
        GamePrefs.SoundEnabled = !GamePrefs.SoundEnabled;
    }

    void LikeUs() {
        if (Helper.IsOnline()) {
            MissionManager.OnLikeFacebook();
            Application.OpenURL(Configs.FacebookURL);
        }
        else {
            Manager.ShowMessage(Configs.TextInternetError);
        }
    }

    void RateUs() {
        if (Helper.IsOnline()) {
            MissionManager.OnRateGame();
            Helper.OpenAppStore();
        }
        else {
            Manager.ShowMessage(Configs.TextInternetError);
        }
    }
}
