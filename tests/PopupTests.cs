/*
 * Drives popups from a booted menu scene: settings, message, countdown, missing-coin purchase and
 * star collection. Each test boots, opens the map, clicks or calls into a popup and then lets
 * EngineLoop.Run play its open or close animation before checking state. Relaunch reloads the
 * saved preferences, so it checks what survives a restart.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PopupTests : MenuScene
{
    private static SettingsPopup OpenSettings()
    {
        // The 0.5 s run lets the popup's opening finish before the search; the result is null if
        // no popup opened.
        Click(Find<Button>("Settings"));
        EngineLoop.Run(0.5f);
        return Object.FindObjectOfType<SettingsPopup>();
    }

    private static string Printed(Action action)
    {
        // Console output is captured because the opened page is observed through what gets
        // printed. The finally restores the original writer even if the action throws, so later
        // tests print normally.
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    private static TimeOutPopup OpenTimeOut(float seconds, Action finished)
    {
        GameObject prefab = UIPrefab("TimeOutPopup");
        // The component is added to the prefab before opening, so the opened copy carries a
        // TimeOutPopup.
        prefab.AddComponent<TimeOutPopup>();
        TimeOutPopup popup = PopupHelper.Open<TimeOutPopup>(prefab, GameManager.MainCanvas.transform);
        popup.Init(seconds, null, () => finished());
        return popup;
    }

    [Theory]
    [InlineData("LikeUs", MiscTarget.LikeFacebook, "OpenURL: " + "http")]
    [InlineData("RateUs", MiscTarget.RateGame, "OpenURL: market://details?id=com.example.game")]
    public void SettingsLikeAndRateOpenTheirPageAndCreditTheirMission(string button, MiscTarget target, string opened)
    {
        Boot();
        OpenMap();
        Mission mission = StartMission(target);
        SettingsPopup settings = OpenSettings();

        string printed = Printed(() => Click(settings.transform.Find(button)));

        // The first case checks only the prefix of the printed text.
        Assert.Contains(opened, printed);
        Assert.Equal(1, mission.Count);
        Assert.Equal("Version " + Application.version, settings.transform.Find("Version").GetComponent<Text>().text);
    }

    [Fact]
    public void SettingsSwitchesTurnMusicAndSoundOffAndTheSaveKeepsThem()
    {
        Boot();
        OpenMap();
        SoundManager.PlayMusic(MusicID.BGM);
        SettingsPopup settings = OpenSettings();

        Click(settings.transform.Find("Music"));
        Click(settings.transform.Find("Sound"));
        // With sound switched off, playing a sound leaves LastSound at None.
        SoundManager.PlaySound(SoundID.Purchase);
        Click(settings.transform.Find("Close"));
        EngineLoop.Run(0.5f);

        Assert.Null(Singleton<SoundManager>.Instance.Music);
        Assert.Equal(SoundID.None, Singleton<SoundManager>.Instance.LastSound);
        Assert.Null(Object.FindObjectOfType<SettingsPopup>());
        Relaunch();
        Assert.False(GamePrefs.MusicEnabled);
        Assert.False(GamePrefs.SoundEnabled);
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public void MessagePopupScalesInShowsItsTextAndCallsBackOnlyForOk(bool ok, int calls)
    {
        Boot();
        OpenMap();
        int called = 0;

        Manager.ShowMessage("Title", "Message", "Retry", () => called++, true);
        MessagePopup popup = Object.FindObjectOfType<MessagePopup>();
        // The popup opens at scale 0 and grows to 1 over the next 0.5 s.
        Assert.Equal(0f, popup.transform.localScale.x);
        EngineLoop.Run(0.5f);
        Assert.Equal(1f, popup.transform.localScale.x, 3);
        Assert.Equal("Title", popup.transform.Find("Title").GetComponent<Text>().text);
        Assert.Equal("Retry", popup.transform.Find("OkText").GetComponent<Text>().text);
        AnswerPopup(ok);

        Assert.Equal(calls, called);
        Assert.Null(PopupMessage());
        // Both answers close the popup and leave no popup counted as open.
        Assert.Equal(0, PopupBehaviour.PopupCount);
    }

    [Fact]
    public void CountdownPopupClosesItselfAtZeroEvenWhileTheGameIsPaused()
    {
        Boot();
        OpenMap();
        int finished = 0;
        TimeOutPopup popup = OpenTimeOut(3f, () => finished++);
        // With the time scale at 0, the countdown can only advance on unscaled time.
        Time.timeScale = 0f;

        EngineLoop.Run(3f);
        // At 3 s the callback has not run yet; by 4 s it has run once.
        Assert.Equal(0, finished);
        EngineLoop.Run(1f);

        Assert.Equal(1, finished);
        // == null is Unity's check, which is true once the popup's object has been destroyed.
        Assert.True(popup == null);
    }

    [Fact]
    public void CountdownPopupFinishedEarlyClosesAndFinishesOnce()
    {
        Boot();
        OpenMap();
        int finished = 0;
        TimeOutPopup popup = OpenTimeOut(3f, () => finished++);
        EngineLoop.Run(1f);

        popup.FinishTimeoutPopup();
        // The 4 s run outlasts the original countdown; finished staying at 1 shows that the timer
        // does not fire again after the early finish.
        EngineLoop.Run(4f);

        Assert.Equal(1, finished);
        Assert.True(popup == null);
    }

    [Fact]
    public void MissingCoinPopupSellsTheShortfallForWholeGemsAndThenCallsBack()
    {
        Boot();
        GamePrefs.Gem = 10;
        OpenMap();
        int done = 0;

        BuyMissingCoinPopup.Create(50, () => done++);
        EngineLoop.Run(0.5f);
        BuyMissingCoinPopup popup = Object.FindObjectOfType<BuyMissingCoinPopup>();
        // The 50 missing coins are priced at 3 gems; buying leaves 10 − 3 = 7.
        Assert.Equal("3", popup.transform.Find("Price").GetComponent<Text>().text);
        Click(popup.transform.Find("Buy"));
        EngineLoop.Run(0.5f);

        Assert.Equal(50, GamePrefs.Coin);
        Assert.Equal(7, GamePrefs.Gem);
        Assert.Equal(1, done);
        Assert.True(popup == null);
    }

    [Fact]
    public void CollectingAStarShowsTheStarsSoFarThenAnimatesTheNewOneAndCloses()
    {
        Boot();
        OpenMap();
        var appear = new AnimationClip { name = "Appear3Stars", length = 0.5f };
        var disappear = new AnimationClip { name = "Disappear3Stars", length = 0.5f };
        // The two clips give the popup's animator 0.5 s appear and disappear animations to step
        // through.
        Factory.StarCollectPopup.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { appear, disappear } };
        Star.InitStarFlag(0, StarFlag.Star1);
        Star star = new GameObject("Star").AddComponent<Star>();
        // The collected star is the third while the stage already records the first.
        SetField(star, "_flag", StarFlag.Star3);

        star.Collect();
        EngineLoop.Run(0.1f);
        StarCollectPopup popup = Object.FindObjectOfType<StarCollectPopup>();
        Assert.True(popup.starObjs[0].activeSelf);
        Assert.False(popup.starObjs[1].activeSelf);
        EngineLoop.Run(0.5f);
        // By 0.6 s the next star has been switched on and is playing its Appear state.
        Assert.True(popup.starObjs[1].activeSelf);
        Assert.True(popup.starAnimators[1].GetCurrentAnimatorStateInfo(0).IsName("Appear"));
        EngineLoop.Run(1.5f);
        Assert.True(popup.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Disappear3Stars"));
        // By 2.6 s in total the disappear clip has run and the popup is gone.
        EngineLoop.Run(0.5f);

        Assert.True(popup == null);
    }

    [Fact]
    public void MusicSwitchedOffThenOnPlaysAgainAtOnce()
    {
        Boot();
        OpenMap();
        SoundManager.PlayMusic(MusicID.BGM);
        SettingsPopup settings = OpenSettings();

        Click(settings.transform.Find("Music"));
        Assert.Null(Singleton<SoundManager>.Instance.Music);
        Click(settings.transform.Find("Music"));

        Assert.True(GamePrefs.MusicEnabled);
        // Switching music back on restarts the background track at once, without a further frame.
        Assert.Equal(MusicID.BGM, Singleton<SoundManager>.Instance.Music);
    }
}
