/*
 * Covers saving and loading: the local save string under SaveKey in PlayerPrefs, and the cloud
 * copy, which another device's writes reach as separate PlayerPrefs keys. Tests change GamePrefs,
 * trigger a save through EngineLoop.Pause or Quit, then Relaunch and check which values load. The
 * cloud keys are the data version a2 and fields such as c1, which holds the level. When both sides
 * exist, the newer data version decides, while the mission-chest fields follow the higher chest
 * id.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests : BootScene
{
    private const string SaveKey = "GameData";

    /// <summary>
    /// Another device's writes to the cloud save (DefaultCloud keeps it in PlayerPrefs).
    /// </summary>
    private static void WriteCloudOfAnotherDevice(params string[] keyValues)
    {
        // Arguments come as key, value pairs: even positions are keys and the following entry is
        // the value.
        for (int i = 0; i < keyValues.Length; i += 2)
            PlayerPrefs.SetString(keyValues[i], keyValues[i + 1]);
        PlayerPrefs.Save();
    }

    private static string SavedValue(string key)
    {
        // Captures the text after "key:" up to the next comma or closing bracket, so "[a1:0,c1:4]"
        // with "c1" gives "4".
        return Regex.Match(PlayerPrefs.GetString(SaveKey), key + ":([^,\\]]*)").Groups[1].Value;
    }

    private static T AddChild<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    [Fact]
    public void ProgressSavedAtQuitIsFoundByTheNextLaunch()
    {
        Boot();
        Manager.AddCoinDirect(1234);
        GamePrefs.PlayerLevel = 3;
        StageDataManager.UnlockStage(1, 2);
        EngineLoop.Quit();

        Relaunch();

        Assert.Equal(1234, GamePrefs.Coin);
        Assert.Equal(3, GamePrefs.PlayerLevel);
        Assert.True(StageDataManager.GetStageData(1, 2).IsUnlocked);
        // The coin amount is not stored as plain text in the save.
        Assert.DoesNotContain("1234", PlayerPrefs.GetString(SaveKey));
    }

    [Fact]
    public void CheckpointRecordNestedInTheSaveComesBackWhole()
    {
        Boot();
        GamePrefs.CheckpointJson = new CheckpointData(1, 3, 2, 5, 40, 60, 80, -1, 2, true).Serialize();
        EngineLoop.Quit();

        Relaunch();

        CheckpointData checkpoint = StageDataManager.GetCurrentCheckpoint(1, 3);
        Assert.Equal(new[] { 2, 5, 40, 60, -1, 2 }, new[] { checkpoint.CheckpointIndex, checkpoint.CheckpointStar, checkpoint.HpPercent, checkpoint.ManaPercent, checkpoint.ShieldCount, checkpoint.ExtraManaCount });
        Assert.True(checkpoint.BoosterDamage);
    }

    [Theory]
    [InlineData(true, 7)]
    [InlineData(false, 0)]
    public void PausingSavesSoAnAppKilledInTheBackgroundKeepsItsProgress(bool paused, int gems)
    {
        Boot();
        GamePrefs.Gem = 7;
        if (paused)
            EngineLoop.Pause(true);

        // Without the pause no save happens before the relaunch, so the 7 gems are lost.
        Relaunch();

        Assert.Equal(gems, GamePrefs.Gem);
    }

    [Theory]
    [InlineData("b2")]
    [InlineData("b3")]
    public void CoinCopiesThatDisagreeAfterAnEditByHandGiveTheSmaller(string copy)
    {
        Boot();
        GamePrefs.Coin = 900;
        GameDataManager.SaveLocal();
        // Keeps that copy's encoded value for 900 coins, so it can later be put back in place of
        // the 250-coin value.
        string richer = SavedValue(copy);
        GamePrefs.Coin = 250;
        EngineLoop.Quit();
        // [^,]* takes everything up to the next comma, so only this copy is replaced.
        PlayerPrefs.SetString(SaveKey, Regex.Replace(PlayerPrefs.GetString(SaveKey), copy + ":[^,]*", copy + ":" + richer));
        PlayerPrefs.Save();

        Relaunch();

        Assert.Equal(250, GamePrefs.Coin);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("#not a save#")]
    [InlineData("[a1:0,b1:?,b2:,c1:x,d1:oops,e9:,e10:never]")]
    public void CorruptOrMissingSaveStartsFromTheDefaults(string save)
    {
        if (save != null)
            PlayerPrefs.SetString(SaveKey, save);

        Boot();

        // Every case, including no save at all, starts from defaults, beginning with the Story
        // scene.
        Assert.Equal("Story", ActiveScene);
        Assert.Equal(1, GamePrefs.PlayerLevel);
        Assert.Equal(0, GamePrefs.Coin);
        Assert.Equal(0, GamePrefs.CurrentDailyRewardIndex);
        Assert.Null(GamePrefs.DailyRewardTime);
        Assert.False(StageDataManager.GetStageData(1, 2).IsUnlocked);
    }

    [Theory]
    [InlineData("3", "StageSelection", 4)]
    [InlineData("0", "Stage1-1", 1)]
    public void FreshInstallTakesANewerCloudSaveAndNeverReplaysTheStoryOfAPlayedAccount(string cloudVersion, string scene, int level)
    {
        WriteCloudOfAnotherDevice("a2", cloudVersion, "b1", "0", "c1", "4", "e1", "1");

        Boot();

        // With cloud version 0 the cloud level is not taken, yet the game opens Stage1-1 rather
        // than the Story scene.
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(level, GamePrefs.PlayerLevel);
    }

    [Theory]
    [InlineData("5", 4)]
    [InlineData("1", 2)]
    [InlineData("0", 2)]
    public void OnLaunchTheSideWithTheNewerDataVersionWinsAndBothSidesAgreeAfter(string cloudVersion, int level)
    {
        Boot();
        GamePrefs.PlayerLevel = 2;
        // The pause saves the changed level and raises the local data version before the cloud
        // values are written.
        EngineLoop.Pause(true);
        EngineLoop.Pause(false);
        EngineLoop.Quit();
        WriteCloudOfAnotherDevice("a2", cloudVersion, "c1", "4");

        Relaunch();

        Assert.Equal(level, GamePrefs.PlayerLevel);
        // The winning level is written back to the cloud key, so both sides agree.
        Assert.Equal(level.ToString(), PlayerPrefs.GetString("c1"));
    }

    [Theory]
    [InlineData(3, 3, 2, 0)]
    [InlineData(1, 2, 1, 1)]
    public void MissionChestFieldsFollowTheSideWithTheHigherChestIdAsOne(int cloudId, int id, int count, int keys)
    {
        Boot();
        GamePrefs.MissionChestId = 2;
        GamePrefs.MissionChestKey = 1;
        EngineLoop.Pause(true);
        // The cloud data version is 0, so the chest id alone decides: id 3 brings its count and
        // keys, while id 1 keeps the local values.
        WriteCloudOfAnotherDevice("a2", "0", "f4", cloudId.ToString(), "f5", "2", "f6", "0");

        Relaunch();

        Assert.Equal(new[] { id, count, keys }, new[] { GamePrefs.MissionChestId, GamePrefs.MissionChestCount, GamePrefs.MissionChestKey });
        Assert.Equal(id.ToString(), PlayerPrefs.GetString("f4"));
    }

    [Theory]
    [InlineData("5", 2)]
    [InlineData("0", 1)]
    public void DailyRewardIndexAndTimeComeTogetherFromTheNewerSide(string cloudVersion, int index)
    {
        var localTime = new DateTime(2024, 3, 1, 8, 0, 0);
        var cloudTime = new DateTime(2024, 3, 2, 9, 30, 0);
        Boot();
        GamePrefs.CurrentDailyRewardIndex = 1;
        GamePrefs.DailyRewardTime = localTime;
        EngineLoop.Pause(true);
        WriteCloudOfAnotherDevice("a2", cloudVersion, "e9", "2", "e10", cloudTime.ToSaveString());

        Relaunch();

        Assert.Equal(index, GamePrefs.CurrentDailyRewardIndex);
        // The index and time come from the same side: cloud version 5 gives index 2 with the cloud
        // time; version 0 keeps 1 with the local time.
        Assert.Equal(index == 2 ? cloudTime : localTime, GamePrefs.DailyRewardTime);
        Assert.Equal(GamePrefs.DailyRewardTime.Value.ToSaveString(), PlayerPrefs.GetString("e10"));
    }

    [Fact]
    public void PauseBumpsTheDataVersionOnlyWhenAFieldChanged()
    {
        Boot();
        EngineLoop.Pause(true);
        EngineLoop.Pause(false);
        string version = PlayerPrefs.GetString("a2");

        // A pause with nothing changed leaves a2 as it was.
        EngineLoop.Pause(true);
        EngineLoop.Pause(false);
        Assert.Equal(version, PlayerPrefs.GetString("a2"));

        Manager.AddCoinDirect(5);
        EngineLoop.Pause(true);
        // One changed field raises the version by exactly 1 on the next pause.
        Assert.Equal((long.Parse(version) + 1).ToString(), PlayerPrefs.GetString("a2"));
    }

    [Fact]
    public void ResumeAfterAnotherDeviceSavedOffersAReloadThatTakesItsData()
    {
        GameObject prefab = EngineLoop.CreatePrefab("MessagePopup");
        Button ok = AddChild<Button>(prefab, "Ok");
        var popup = prefab.AddComponent<MessagePopup>();
        SetField(popup, "_txtTitle", AddChild<Text>(prefab, "Title"));
        SetField(popup, "_txtMessage", AddChild<Text>(prefab, "Message"));
        SetField(popup, "_txtOk", AddChild<Text>(prefab, "OkText"));
        SetField(popup, "_btnOk", ok);
        SetField(popup, "_btnCancel", AddChild<Button>(prefab, "Cancel"));
        Boot();
        // Replaced after Boot so the factory hands out the popup built above.
        SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_messagePopup", prefab);
        EngineLoop.Pause(true);
        WriteCloudOfAnotherDevice("a2", "9", "c1", "6");

        // Resuming after another device wrote version 9 shows the cloud-changed message; pressing
        // Ok takes the cloud's level 6 and saves it locally.
        EngineLoop.Pause(false);
        EngineLoop.Run(0.5f);
        var shown = UnityEngine.Object.FindObjectOfType<MessagePopup>();
        Assert.Equal(Configs.TextCloudDataChangedMessage, shown.transform.Find("Message").GetComponent<Text>().text);
        shown.transform.Find("Ok").GetComponent<Button>().onClick.Invoke();
        EngineLoop.Run(0.5f);

        Assert.Equal(6, GamePrefs.PlayerLevel);
        Assert.Equal("6", SavedValue("c1"));
    }

    [Theory]
    [InlineData(2.5, 2)]
    [InlineData(40, 5)]
    public void FreeGemsRegrowOnePerSpawnTimeUpToTheMax(double spawnTimes, int gems)
    {
        Boot();
        GamePrefs.FreeGem = 0;
        // Backdates the last spawn by spawnTimes intervals: 2.5 intervals give 2 whole gems, while
        // 40 would give 40 but stop at 5.
        GamePrefs.FreeGemSpawnTime = DateTime.Now.AddSeconds(-spawnTimes * SingletonScriptableObject<EconomicConfig>.Instance.FreeGemSpawnTime);

        EngineLoop.Frame();

        Assert.Equal(gems, GamePrefs.FreeGem);
    }
}
