/*
 * Boots the game the ways a player launches it and checks what each launch leaves behind. This
 * covers the loading wait and label, the story and the scene chosen on first and later launches,
 * the services Manager starts, saved sound settings, listener cleanup on scene change, analytics
 * lines, play-time tracking and the back key in a stage. Relaunch starts a new launch from the
 * prefs file, so a value counts in the next launch only once it is written there.
 */
using System.Collections.Generic;
using System.IO;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : BootScene
{
    /// <summary>
    /// Tests using this skip Boot, because the loading scene is what starts the managers; the frame
    /// lets its objects start.
    /// </summary>
    private static void LoadLoadingScene()
    {
        SceneManager.RegisterScene("Loading", Program.BuildLoadingScene);
        SceneManager.LoadScene("Loading");
        EngineLoop.Frame();
    }

    [Fact]
    public void FirstLaunchWaitsThreeSecondsForTheAssetsThenStartsTheManagersAndRequestsTheStory()
    {
        LoadLoadingScene();

        EngineLoop.Run(2.9f);
        Assert.Equal("Loading", ActiveScene);
        // At 2.9 s nothing has started; by 3.2 s the story is showing, both managers exist and the
        // first-launch flag is cleared.
        Assert.True(Singleton<Manager>.Instance == null);

        EngineLoop.Run(0.3f);
        Assert.Equal("Story", ActiveScene);
        Assert.True(Singleton<Manager>.Instance != null && Singleton<SoundManager>.Instance != null);
        Assert.False(GamePrefs.FirstTime);
    }

    [Fact]
    public void TheStoryPlaysForItsLengthThenStageOneAndTheNextLaunchGoesStraightToStageOne()
    {
        // The Story object is built inactive so its private length is set to 4 s before the
        // component wakes on activation.
        SceneManager.RegisterScene("Story", () =>
        {
            var story = new GameObject("Story");
            story.SetActive(false);
            SetField(story.AddComponent<Story>(), "_length", 4f);
            story.SetActive(true);
        });
        Boot();

        // 3.9 s is still inside the 4 s story; by 4.1 s stage 1-1 has loaded and is saved as the
        // current stage.
        EngineLoop.Run(3.9f);
        Assert.Equal("Story", ActiveScene);
        EngineLoop.Run(0.2f);
        Assert.Equal("Stage1-1", ActiveScene);
        Assert.Equal(1, GamePrefs.CurrentStage);

        Relaunch(true);
        Assert.Equal("Stage1-1", ActiveScene);
    }

    [Fact]
    public void LoadingLabelCyclesOneToThreeDotsEveryHalfSecond()
    {
        LoadLoadingScene();
        Text label = Object.FindObjectOfType<Loading>().GetComponentInChildren<Text>();

        var shown = new List<string>();
        // Only changes are recorded, so the list is the label's history: empty before the first
        // tick, then one, two and three dots, and back to one.
        for (int i = 0; i < 126; i++)
        {
            EngineLoop.Frame();
            if (shown.Count == 0 || shown[shown.Count - 1] != label.text)
                shown.Add(label.text);
        }

        Assert.Equal(new[] { "", "loading.", "loading..", "loading...", "loading." }, shown);
    }

    [Theory]
    [InlineData(0, "Stage1-1")]
    [InlineData(1, "StageSelection")]
    public void LaterLaunchPlaysStageOneWhileTheShopIsLockedElseOpensStageSelection(int unlockShop, string scene)
    {
        Boot();
        GamePrefs.UnlockShop = unlockShop;
        // Quit ends this launch before Relaunch, which reads the prefs file, so the scene depends
        // on the UnlockShop value written here.
        EngineLoop.Quit();

        Relaunch();

        Assert.Equal(scene, ActiveScene);
        Assert.False(GamePrefs.FirstTime);
    }

    [Fact]
    public void ManagerInitStartsTheGlobalServices()
    {
        Boot();

        // After Boot, stage 1-1 is unlocked, free gems are at their maximum, base HP comes from
        // the level-1 row, and stage info names scenes Stage area-stage.
        Assert.True(StageDataManager.GetStageData(1, 1).IsUnlocked);
        Assert.Equal(SingletonScriptableObject<EconomicConfig>.Instance.FreeGemMax, GamePrefs.FreeGem);
        Assert.Equal(SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(1).Hp, PCInfo.HPInfo.Base);
        Assert.Equal(1200f, FirebaseRemoteConfig.GetValue("ads_startCoolDown").DoubleValue);
        Assert.Equal("Stage2-3", StageInfo.Get(2, 3).SceneName);
    }

    [Theory]
    [InlineData(true, SoundID.Purchase, MusicID.BGM)]
    [InlineData(false, SoundID.None, null)]
    public void SoundAndMusicPlayOnlyWhileTheirSavedSettingIsOn(bool enabled, SoundID sound, MusicID? music)
    {
        Boot();
        GamePrefs.SoundEnabled = enabled;
        GamePrefs.MusicEnabled = enabled;
        EngineLoop.Quit();
        // The settings are read by a fresh launch; with them off, neither play call takes effect,
        // leaving SoundID.None and no music.
        Relaunch();

        SoundManager.PlaySound(SoundID.Purchase);
        SoundManager.PlayMusic(MusicID.BGM);

        Assert.Equal(sound, Singleton<SoundManager>.Instance.LastSound);
        Assert.Equal(music, Singleton<SoundManager>.Instance.Music);
    }

    [Fact]
    public void SceneUnloadRebuildsPlayerStatsAndDropsSceneObjectListenersOnly()
    {
        Boot();
        var badge = new GameObject("NotifyIcon");
        badge.SetActive(false);
        Text count = new GameObject("Count").AddComponent<Text>();
        SetField(badge.AddComponent<ShopNotifyIcon>(), "_txtNotifyCount", count);
        badge.SetActive(true);
        GamePrefs.PlayerLevel = 5;

        // The scene change drops the badge's listener, so the broadcast leaves its text alone, but
        // the purchase listener survives and adds gems, and base HP is rebuilt for level 5.
        SceneManager.LoadScene("StageSelection");
        EngineLoop.Frame();
        count.text = "unchanged";
        Messenger.Broadcast(EventID.ShopNotificationUpdated);
        Messenger.Broadcast(EventID.IAPPurchased, "gempackage1");

        Assert.Equal(SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(5).Hp, PCInfo.HPInfo.Base);
        Assert.Equal("unchanged", count.text);
        Assert.True(GamePrefs.Gem > 0);
    }

    [Fact]
    public void PackedAnalyticsEventsReachFirebaseWithJoinedNamesAndValues()
    {
        var output = new StringWriter();
        var console = System.Console.Out;
        // Analytics lines go to the console, so it is captured, and finally restores it even if a
        // call throws.
        System.Console.SetOut(output);
        try
        {
            Manager.LogEvent(Analytics.EventWinGame, Analytics.ParameterStage, "1-2", Analytics.ParameterStar, 3);
            Manager.LogEvent(Analytics.EventNewGame, Analytics.ParameterPlayerLevel, 2, Analytics.ParameterStage, "1-1");
            Manager.LogEvent(Analytics.EventLoseGame, Analytics.ParameterStage, "2-1", Analytics.ParameterArea, 4, Analytics.ParameterHp, 25);
        }
        finally
        {
            System.Console.SetOut(console);
        }

        // Names and values are each joined with underscores: stage and star with 1-2 and 3 give
        // stage_star=1-2_3.
        Assert.Equal(new[]
        {
            "Analytics: win_game stage_star=1-2_3",
            "Analytics: new_game player_level_stage=2_1-1",
            "Analytics: lose_game stage_area_hp=2-1_4_25",
        }, output.ToString().TrimEnd().Split(System.Environment.NewLine));
    }

    [Fact]
    public void PlayStatisticsLeaveOutPausedTimeAndCountEverySessionSinceTheInstall()
    {
        Boot();
        EngineLoop.Frame();
        string installTime = PlayerPrefs.GetString("InstallTime");

        float played = UserTracker.CurrentPlayedTime;
        EngineLoop.Run(2f);
        // Two seconds of running add about two seconds of play time, while 300 ms of pause add
        // almost none.
        Assert.InRange(UserTracker.CurrentPlayedTime - played, 1.99f, 2.25f);
        played = UserTracker.CurrentPlayedTime;
        EngineLoop.Pause(true);
        System.Threading.Thread.Sleep(300);
        EngineLoop.Pause(false);
        Assert.InRange(UserTracker.CurrentPlayedTime - played, -0.01f, 0.25f);
        // Quit, relaunch, a frame and a second quit make session two, and the first launch's
        // install time is kept.
        EngineLoop.Quit();
        Relaunch();
        EngineLoop.Frame();
        EngineLoop.Quit();

        Assert.Equal(2, PlayerPrefs.GetInt("SessionCount"));
        Assert.Equal(installTime, PlayerPrefs.GetString("InstallTime"));
        Assert.NotEqual("", installTime);
    }

    [Fact]
    public void BackKeyReachesTheStageUiThroughTheKeyManagerToOpenThePauseMenuThenClosesThatTopPopup()
    {
        Boot();
        new GameObject("Camera").AddComponent<Camera>();
        GameObject overlay = EngineLoop.CreatePrefab("MapOverlay");
        overlay.AddComponent<SpriteRenderer>().sprite = new Sprite();
        SetField(SingletonScriptableObject<EffectFactory>.Instance, "_mapOverlay", overlay);
        GameObject pausePrefab = EngineLoop.CreatePrefab("PausePopup");
        Button resume = Child(pausePrefab, "Resume").AddComponent<Button>();
        Button home = Child(pausePrefab, "Home").AddComponent<Button>();
        var pause = pausePrefab.AddComponent<PausePopup>();
        SetField(pause, "_btnResume", resume);
        SetField(pause, "_btnHome", home);
        SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_pausePopup", pausePrefab);
        GameObject infoRow = EngineLoop.CreatePrefab("PlayerInfoRow");
        Child(Child(infoRow, "Ammo"), "Count").AddComponent<Text>();
        Child(infoRow, "BoosterDamage");

        var ui = new GameObject("MainGameUI");
        ui.SetActive(false);
        ui.AddComponent<Canvas>();
        var gameUI = ui.AddComponent<MainGameUI>();
        SetField(gameUI, "_extraManaBarRoot", Child(ui, "ExtraMana"));
        SetField(gameUI, "_shieldBarRoot", Child(ui, "Shield"));
        SetField(gameUI, "_playerInfoThirdRowPrefab", infoRow);
        SetField(gameUI, "_playerInfoRoot", Child(ui, "PlayerInfo").transform);
        SetField(gameUI, "_controlButtonPlayer", Child(ui, "Controls"));
        SetField(gameUI, "_btnPause", Child(ui, "Pause").AddComponent<Button>());
        SetField(gameUI, "_popupRoot", Child(ui, "Popups").transform);
        ui.SetActive(true);
        // The stage UI is built inactive with its private references set, then started by
        // activation and one frame.
        EngineLoop.Frame();

        Input.PressKey(KeyCode.Escape);
        EngineLoop.Frame();
        Input.ReleaseKey(KeyCode.Escape);
        var popup = Object.FindObjectOfType<PausePopup>();
        Assert.True(popup != null && MainGame.Paused);

        EngineLoop.Run(0.5f);
        // A second Escape closes the top popup, the pause menu, which unpauses the game and
        // destroys it within the wait.
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Frame();
        Input.ReleaseKey(KeyCode.Escape);
        EngineLoop.Run(0.5f);
        Assert.False(MainGame.Paused);
        Assert.True(popup == null);
    }

    /// <summary>
    /// worldPositionStays false keeps the local position at zero, so the child sits on its parent.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
