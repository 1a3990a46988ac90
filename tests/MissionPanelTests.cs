/*
 * Drives the stage-selection mission panels, the mission chest and the in-stage mission toast
 * through the menu scene, then checks both what the panels show and what ends up saved in
 * GamePrefs. Each test boots a fresh game, opens the map so the panel under "MissionRoot" is
 * built, and runs the engine loop long enough for the panels' timed steps to finish. Popups are
 * read back by their "Message" text and answered through their OK or cancel button. Coins, keys,
 * gems and the current mission are compared before and after each action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;

public class MissionPanelTests : MenuScene
{
    /// <summary>
    /// Set by OpenMapWithMission; Mini and Full search under it, so they must not be read before
    /// the map is open.
    /// </summary>
    private Transform _root;

    private static Mission Current
    {
        get { return MissionManager.CurrentMission; }
    }

    /// <summary>
    /// Passing true includes inactive children, which matters because one of the two panels is
    /// always hidden; if no panel exists, indexing the empty array throws.
    /// </summary>
    private MiniMissionPanel Mini
    {
        get { return _root.GetComponentsInChildren<MiniMissionPanel>(true)[0]; }
    }

    private FullMissionPanel Full
    {
        get { return _root.GetComponentsInChildren<FullMissionPanel>(true)[0]; }
    }

    private static MissionRewardData RewardOf(Mission mission)
    {
        return SingletonScriptableObject<MissionConfig>.Instance.GetReward(mission.Level);
    }

    /// <summary>
    /// Stage selection opens (its Start builds the mission panel) and plays what the panel shows.
    /// </summary>
    private void OpenMapWithMission(float seconds = 0.5f)
    {
        OpenMap();
        _root = Find<Transform>("MissionRoot");
        EngineLoop.Run(seconds);
    }

    /// <summary>
    /// The main canvas's IgnoreRaycast switch; a false value shows input is blocked while a reward
    /// or replacement is animating.
    /// </summary>
    private static bool UIEnabled
    {
        get { return GameManager.MainCanvas.GetComponent<IgnoreRaycast>().interactable; }
    }

    /// <summary>
    /// Sends one star per missing count, e.g. Count 2 of Total 5 sends three. This completes the
    /// mission only when the current mission counts stars.
    /// </summary>
    private static void CompleteStarMission()
    {
        for (int i = Current.Count; i < Current.Total; i++)
        {
            Messenger.Broadcast(EventID.StarCollected, new GameObject("Star"));
        }
    }

    /// <summary>
    /// The name may be a slash path such as "ProgressBar/Progress", because Transform.Find walks
    /// nested children.
    /// </summary>
    private static string Text(Component panel, string name)
    {
        return panel.transform.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void StageSelectionShowsTheMiniPanelAndMinimizeSwapsItWithTheFullOne()
    {
        BootWithMissions();

        OpenMapWithMission();
        Assert.True(UIEnabled);
        Assert.True(Mini.gameObject.activeSelf);
        Assert.False(Full.gameObject.activeSelf);
        Assert.Equal("0/" + Current.Total, Text(Mini, "Progress"));

        Mini.Minimize();
        EngineLoop.Run(0.3f);
        Assert.False(Mini.gameObject.activeSelf);
        Assert.True(Full.gameObject.activeSelf);
        Assert.Equal(Current.GetDescription(), Text(Full, "Desc"));

        // With touch disabled, Minimize must leave the full panel up; the same call with touch
        // enabled swaps back to the mini panel.
        Full.TouchEnabled = false;
        Full.Minimize();
        EngineLoop.Run(0.3f);
        Assert.True(Full.gameObject.activeSelf);

        Full.TouchEnabled = true;
        Full.Minimize();
        EngineLoop.Run(0.3f);
        Assert.True(Mini.gameObject.activeSelf);
        Assert.False(Full.gameObject.activeSelf);
    }

    [Fact]
    public void MissionCompletedInPlayPaysCoinsAndKeysInStageSelectionThenTheNextFollows()
    {
        BootWithMissions();
        Assert.NotNull(Current);
        // Moves to the second start mission, so the one completed here is StartMissions[1] and the
        // next one should be StartMissions[2].
        MissionManager.ReplaceMission();
        Mission completed = Current;
        CompleteStarMission();
        int coins = GamePrefs.Coin;

        // Eight seconds lets the reward payout and the switch to the next mission finish before
        // the checks.
        OpenMapWithMission(8f);

        Assert.True(UIEnabled);
        Assert.Equal(coins + RewardOf(completed).Coin, GamePrefs.Coin);
        // Keys start at zero in a fresh boot, so after the payout the key count equals the reward
        // alone.
        Assert.Equal(RewardOf(completed).Key, GamePrefs.MissionChestKey);
        Assert.True(SingletonScriptableObject<MissionConfig>.Instance.StartMissions[2].IsSame((int)Current.Action, Current.TargetId));
        Assert.Equal(Current.Serialize(), GamePrefs.MissionJson);
        Assert.Equal("0/" + Current.Total, Text(Mini, "Progress"));
    }

    [Fact]
    public void RewardKeysStopAtAFullChestWhichUnlocksAfterItsTime()
    {
        BootWithMissions();
        GamePrefs.MissionJson = "[id:9,a:1,b:4,c:3,d:2,e:1]";
        // Only one key-change event fires, and it carries config.ChestKey rather than 4 plus the
        // reward, so keys stop at a full chest.
        GamePrefs.MissionChestKey = 4;
        Relaunch();
        CompleteStarMission();
        var keys = new List<int>();
        Messenger.AddListener<int>(EventID.MissionChestKeyChanged, keys.Add);
        int chestId = GamePrefs.MissionChestId;
        MissionConfig config = SingletonScriptableObject<MissionConfig>.Instance;

        OpenMapWithMission(8f);

        Assert.Equal(new[] { config.ChestKey }, keys);
        // The unlock time must lie between one minute short of the configured duration and the
        // full duration from now, which allows for real time passing during the run.
        Assert.InRange((GamePrefs.MissionChestUnlockTime.Value - DateTime.Now).TotalSeconds, config.ChestUnlockTime - 60, config.ChestUnlockTime);
        Assert.NotEmpty(Text(MissionChest.Instance, "Time"));
        // Moving the unlock time into the past and running one frame should empty the chest: keys
        // go to 0, the chest id advances and the unlock time is cleared.
        GamePrefs.MissionChestUnlockTime = DateTime.Now.AddSeconds(-1);
        EngineLoop.Frame();
        Assert.Equal(new[] { config.ChestKey, 0 }, keys);
        Assert.Equal(chestId + 1, GamePrefs.MissionChestId);
        Assert.Null(GamePrefs.MissionChestUnlockTime);
        Assert.Equal("0/" + config.ChestKey, Text(MissionChest.Instance, "Keys"));
    }

    [Theory]
    [InlineData(150, true, true)]
    [InlineData(150, false, false)]
    [InlineData(99, true, false)]
    public void ReplacingForCoinsAfterTheConfirmTakesTheCoinsAndShowsANewMission(int coins, bool confirm, bool replaced)
    {
        BootWithMissions();
        GamePrefs.Coin = coins;
        OpenMapWithMission();
        Mission before = Current;

        Full.ReplaceByCoin();
        // The confirm popup is expected only when the coins reach the replace price; with 99 coins
        // the call changes nothing and no popup is answered.
        if (coins >= SingletonScriptableObject<MissionConfig>.Instance.ReplaceCoin)
        {
            Assert.Equal(Configs.ConfirmReplaceMission, PopupMessage());
            AnswerPopup(confirm);
        }
        EngineLoop.Run(1f);

        Assert.Null(PopupMessage());
        Assert.Equal(replaced, before != Current);
        // With 150 coins and a confirm, 150 becomes 50; a cancel or too few coins leaves the coins
        // untouched.
        Assert.Equal(replaced ? coins - 100 : coins, GamePrefs.Coin);
        Assert.Equal(Current.GetDescription(), Text(Full, "Desc"));
    }

    [Theory]
    [InlineData(null, false, true)]
    [InlineData(ShowResult.Skipped, false, false)]
    [InlineData(ShowResult.Finished, true, false)]
    public void ReplacingForAVideoReplacesOnlyWhenTheVideoWasWatched(ShowResult? ad, bool replaced, bool notReadyMessage)
    {
        BootWithMissions();
        OpenMapWithMission();
        Mission before = Current;
        int coins = GamePrefs.Coin;
        // Null leaves no ad ready, which should end in the "ads not ready" popup. Skipped keeps
        // the mission, Finished replaces it, and no case costs coins.
        if (ad.HasValue)
        {
            AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ad.Value);
        }

        Full.ReplaceByVideo();
        Assert.Equal(Configs.ConfirmReplaceMission, PopupMessage());
        AnswerPopup(true);
        EngineLoop.Run(1f);

        Assert.Equal(notReadyMessage ? Configs.TextAdsNotReady : null, PopupMessage());
        Assert.Equal(replaced, before != Current);
        Assert.Equal(coins, GamePrefs.Coin);
    }

    [Theory]
    [InlineData(10, true)]
    [InlineData(4, false)]
    public void FinishingForGemsCompletesTheMissionAndPaysItsReward(int gems, bool finished)
    {
        // The data sets 10 gems to pass the finish price and 4 to fall short, which shows "not
        // enough gems" and skips the confirm.
        BootWithMissions();
        GamePrefs.Gem = gems;
        OpenMapWithMission();
        Mission mission = Current;
        int coins = GamePrefs.Coin;

        Full.FinishMission();
        if (finished)
        {
            Assert.Equal(Configs.ConfirmFinishMission, PopupMessage());
            AnswerPopup(true);
            // Input stays blocked from the confirm until the reward sequence ends; the last assert
            // checks it is enabled again.
            Assert.False(UIEnabled);
            EngineLoop.Run(8f);
        }

        Assert.Equal(finished ? null : Configs.TextNotEnoughGems, PopupMessage());
        Assert.Equal(finished, mission.IsCompleted);
        Assert.Equal(finished, mission != Current);
        Assert.Equal(finished ? gems - RewardOf(mission).GemToFinish : gems, GamePrefs.Gem);
        Assert.Equal(finished ? coins + RewardOf(mission).Coin : coins, GamePrefs.Coin);
        Assert.True(UIEnabled);
    }

    [Fact]
    public void InStageToastAppearsOnMissionProgressAndHidesAfterItsTime()
    {
        BootWithMissions();
        SetMissionPanelPrefabs();
        // There is no menu scene here, so the toast needs a main canvas set by hand before Init
        // builds it.
        GameManager.MainCanvas = new GameObject("Canvas").AddComponent<Canvas>();
        Assert.NotNull(Current);
        MissionManager.ReplaceMission();
        MissionNotification.Init();
        MissionNotification toast = MissionNotification.Instance;
        Assert.False(toast.gameObject.activeSelf);

        // One star should show the toast at "1/Total". Three more seconds must hide it again.
        Messenger.Broadcast(EventID.StarCollected, new GameObject("Star"));
        EngineLoop.Run(1f);
        Assert.True(toast.Showing);
        Assert.True(toast.gameObject.activeSelf);
        Assert.Equal("1/" + Current.Total, Text(toast, "ProgressBar/Progress"));

        EngineLoop.Run(3f);
        Assert.False(toast.Showing);
        Assert.False(toast.gameObject.activeSelf);
    }

    [Fact]
    public void AFullChestPastItsUnlockTimePaysWhatItHoldsAndCountsAsOpened()
    {
        Boot();
        // A full chest whose unlock time has passed should be paid out when the map opens, without
        // any mission being played.
        GamePrefs.MissionChestKey = SingletonScriptableObject<MissionConfig>.Instance.ChestKey;
        GamePrefs.MissionChestUnlockTime = DateTime.Now.AddSeconds(-1);

        OpenMap();

        Assert.Equal(500, GamePrefs.Coin);
        Assert.Equal(10, GamePrefs.Gem);
        Assert.Equal(2, GamePrefs.MissionChestCount);
        // Keys back at 0 show the chest was emptied as it was opened.
        Assert.Equal(0, GamePrefs.MissionChestKey);
    }
}
