using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;

public class MissionPanelTests : MetaScene
{
    private Transform _root;

    private static Mission Current
    {
        get { return MissionManager.CurrentMission; }
    }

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
    /// Stage selection opens and its mission panel is built from the current mission, as its Start does.
    /// </summary>
    private Action OpenStageSelection()
    {
        bool[] done = { false };
        SetMissionPanelPrefabs();
        _root = LayOutStageSelection();
        MissionPanel.Create(_root).Construct(Current, () => done[0] = true);
        EngineLoop.Run(0.5f);
        return () => Assert.True(done[0]);
    }

    private static void CompleteStarMission()
    {
        for (int i = Current.Count; i < Current.Total; i++)
        {
            Messenger.Broadcast(EventID.StarCollected, new GameObject("Star"));
        }
    }

    private static string Text(Component panel, string name)
    {
        return panel.transform.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void StageSelectionShowsTheMiniPanelAndMinimizeSwapsItWithTheFullOne()
    {
        BootWithMissions();

        OpenStageSelection()();
        Assert.True(Mini.gameObject.activeSelf);
        Assert.False(Full.gameObject.activeSelf);
        Assert.Equal("0/" + Current.Total, Text(Mini, "Progress"));

        Mini.Minimize();
        EngineLoop.Run(0.3f);
        Assert.False(Mini.gameObject.activeSelf);
        Assert.True(Full.gameObject.activeSelf);
        Assert.Equal(Current.GetDescription(), Text(Full, "Desc"));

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
        MissionManager.ReplaceMission();
        Mission completed = Current;
        CompleteStarMission();
        int coins = GamePrefs.Coin;

        Action assertDone = OpenStageSelection();
        EngineLoop.Run(8f);

        assertDone();
        Assert.Equal(coins + RewardOf(completed).Coin, GamePrefs.Coin);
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
        GamePrefs.MissionChestKey = 4;
        Relaunch();
        CompleteStarMission();
        var keys = new List<int>();
        Messenger.AddListener<int>(EventID.MissionChestKeyChanged, keys.Add);
        int chestId = GamePrefs.MissionChestId;
        MissionConfig config = SingletonScriptableObject<MissionConfig>.Instance;

        OpenStageSelection();
        EngineLoop.Run(8f);

        Assert.Equal(new[] { config.ChestKey }, keys);
        Assert.InRange((GamePrefs.MissionChestUnlockTime.Value - DateTime.Now).TotalSeconds, config.ChestUnlockTime - 60, config.ChestUnlockTime);
        Assert.NotEmpty(Text(MissionChest.Instance, "Time"));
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
        OpenStageSelection();
        Mission before = Current;

        Full.ReplaceByCoin();
        if (coins >= SingletonScriptableObject<MissionConfig>.Instance.ReplaceCoin)
        {
            Assert.Equal(Configs.ConfirmReplaceMission, PopupMessage());
            AnswerPopup(confirm);
        }
        EngineLoop.Run(1f);

        Assert.Null(PopupMessage());
        Assert.Equal(replaced, before != Current);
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
        OpenStageSelection();
        Mission before = Current;
        int coins = GamePrefs.Coin;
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
        BootWithMissions();
        GamePrefs.Gem = gems;
        OpenStageSelection();
        Mission mission = Current;
        int coins = GamePrefs.Coin;
        IgnoreRaycast ignoreRaycast = GameManager.MainCanvas.GetComponent<IgnoreRaycast>();

        Full.FinishMission();
        if (finished)
        {
            Assert.Equal(Configs.ConfirmFinishMission, PopupMessage());
            AnswerPopup(true);
            Assert.False(ignoreRaycast.interactable);
            EngineLoop.Run(8f);
        }

        Assert.Equal(finished ? null : Configs.TextNotEnoughGems, PopupMessage());
        Assert.Equal(finished, mission.IsCompleted);
        Assert.Equal(finished, mission != Current);
        Assert.Equal(finished ? gems - RewardOf(mission).GemToFinish : gems, GamePrefs.Gem);
        Assert.Equal(finished ? coins + RewardOf(mission).Coin : coins, GamePrefs.Coin);
        Assert.True(ignoreRaycast.interactable);
    }

    [Fact]
    public void InStageToastAppearsOnMissionProgressAndHidesAfterItsTime()
    {
        BootWithMissions();
        SetMissionPanelPrefabs();
        GameManager.MainCanvas = new GameObject("Canvas").AddComponent<Canvas>();
        Assert.NotNull(Current);
        MissionManager.ReplaceMission();
        MissionNotification.Init();
        MissionNotification toast = MissionNotification.Instance;
        Assert.False(toast.gameObject.activeSelf);

        Messenger.Broadcast(EventID.StarCollected, new GameObject("Star"));
        EngineLoop.Run(1f);
        Assert.True(toast.Showing);
        Assert.True(toast.gameObject.activeSelf);
        Assert.Equal("1/" + Current.Total, Text(toast, "ProgressBar/Progress"));

        EngineLoop.Run(3f);
        Assert.False(toast.Showing);
        Assert.False(toast.gameObject.activeSelf);
    }
}
