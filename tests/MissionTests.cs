/*
 * Checks how MissionManager chooses, advances, saves and merges the current mission. The first
 * missions come from the config's start list in order, and later ones are drawn from a pool
 * limited by mission level and by what is unlocked. Progress arrives through Messenger events
 * (stars, items, enemy deaths) and through MissionManager hooks. After every change the mission's
 * Serialize output must match GamePrefs.MissionJson. Relaunching reads that save back, and
 * Mission.Sync merges a local save with a cloud one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : MetaScene
{
    private static Mission Current
    {
        get { return MissionManager.CurrentMission; }
    }

    /// <summary>
    /// A mission matches a config entry when IsSame accepts its action and target and its total and
    /// level equal the entry's count and level.
    /// </summary>
    private static bool Is(Mission mission, MissionData data)
    {
        return data.IsSame((int)mission.Action, mission.TargetId) && mission.Total == data.Count && mission.Level == data.Level;
    }

    /// <summary>
    /// Puts the mission in the save and launches again, as a mission kept from an earlier session.
    /// </summary>
    private Mission LaunchWithSavedMission(string json)
    {
        GamePrefs.MissionJson = json;
        Relaunch();
        return Current;
    }

    /// <summary>
    /// Each replacement must succeed; the missions are collected in the order they became current.
    /// </summary>
    private static List<Mission> Replace(int times)
    {
        var missions = new List<Mission>();
        for (int i = 0; i < times; i++)
        {
            Assert.True(MissionManager.ReplaceMission());
            missions.Add(Current);
        }
        return missions;
    }

    [Fact]
    public void MissionsBeginWhenStageTwoOpensWithTheStartListInOrderThenPoolPicks()
    {
        Boot();
        // No mission exists until stage 1-2 opens.
        Assert.Null(Current);

        StageDataManager.UnlockToStage(1, 2);
        MissionData[] start = SingletonScriptableObject<MissionConfig>.Instance.StartMissions;
        Assert.True(Is(Current, start[0]));
        Assert.Equal(Current.Serialize(), GamePrefs.MissionJson);
        // The first two replacements give start[1] and start[2], and the third comes from the
        // pool. The start index is then -1 and the chosen-index list is no longer empty.
        List<Mission> next = Replace(3);

        Assert.True(Is(next[0], start[1]));
        Assert.True(Is(next[1], start[2]));
        Assert.Equal(-1, GamePrefs.MissionStartNextIndex);
        Assert.NotEmpty(GamePrefs.MissionSelectedIndices);
        Assert.Equal(next[2].Serialize(), GamePrefs.MissionJson);
    }

    [Fact]
    public void CurrentMissionItsProgressAndTheStartListPlaceSurviveARelaunch()
    {
        BootWithMissions();
        Assert.NotNull(Current);
        MissionManager.ReplaceMission();
        Mission before = Current;
        Messenger.Broadcast(EventID.StarCollected, new GameObject("Star"));
        Messenger.Broadcast(EventID.StarCollected, new GameObject("Star"));

        Relaunch();

        // A relaunch builds a new Mission object from the save, with the same serialization and
        // both counted stars kept.
        Assert.NotSame(before, Current);
        Assert.Equal(before.Serialize(), Current.Serialize());
        Assert.Equal(2, Current.Count);
        MissionManager.ReplaceMission();
        // The next replacement picks up the start list at start[2], so the position in that list
        // was saved too.
        Assert.True(Is(Current, SingletonScriptableObject<MissionConfig>.Instance.StartMissions[2]));
    }

    [Fact]
    public void DefeatMissionCountsDeathsOfItsEnemyAndTheSaveKeepsTheCount()
    {
        BootWithMissions();
        LaunchWithSavedMission("[id:5,a:0,b:7,c:3,d:0,e:0]");
        var worm = new GameObject("Worm");
        // Left inactive so the Worm added to it is not woken; only its type matters to the
        // mission.
        worm.SetActive(false);
        var changes = new List<int>();
        Messenger.AddListener<Mission>(EventID.MissionProgressChanged, m => changes.Add(m.Count));

        Messenger.Broadcast<Enemy>(EventID.EnemyDied, worm.AddComponent<Worm>());
        Messenger.Broadcast<Enemy>(EventID.EnemyDied, worm.GetComponent<Worm>());

        // Each death raises a progress event with the new count, and the save string differs from
        // the loaded one only in its d field, which went from 0 to 2.
        Assert.Equal(new[] { 1, 2 }, changes);
        Assert.Equal("[id:5,a:0,b:7,c:3,d:2,e:0]", GamePrefs.MissionJson);
    }

    [Theory]
    [InlineData(CollectionTarget.Star)]
    [InlineData(CollectionTarget.Hp)]
    [InlineData(CollectionTarget.Coin)]
    public void CollectionMissionCountsItsPickupsOnly(CollectionTarget target)
    {
        BootWithMissions();
        Mission mission = LaunchWithSavedMission(string.Format("[id:6,a:1,b:{0},c:500,d:0,e:0]", (int)target));
        var go = new GameObject("Item");
        go.SetActive(false);
        ItemObject item = go.AddComponent<ItemObject>();
        item.ItemType = ItemType.Gem;
        // A gem pickup matches none of the three targets, so it must leave the count at 0.
        Messenger.Broadcast(EventID.ItemCollected, item);
        Assert.Equal(0, mission.Count);

        if (target == CollectionTarget.Star)
        {
            Messenger.Broadcast(EventID.StarCollected, new GameObject("Star"));
        }
        else
        {
            item.ItemType = target.ToItemType();
            item.Level = Configs.CoinMaxLevel;
            Messenger.Broadcast(EventID.ItemCollected, item);
        }

        // A coin target counts the coin's Value, taken at CoinMaxLevel; a star or HP target counts
        // 1 per pickup.
        Assert.Equal(target == CollectionTarget.Coin ? item.Value : 1, mission.Count);
        Assert.Equal(mission.Serialize(), GamePrefs.MissionJson);
    }

    [Theory]
    [InlineData(MissionAction.Skill, (int)SkillTarget.AirAttack, "AirAttackDoubleHit")]
    [InlineData(MissionAction.Skill, (int)SkillTarget.Shoot, "Shoot")]
    [InlineData(MissionAction.Discover, (int)DiscoveryTarget.SecretArea, "SecretArea")]
    [InlineData(MissionAction.Misc, (int)MiscTarget.RateGame, "OnRateGame")]
    [InlineData(MissionAction.Misc, (int)MiscTarget.LikeFacebook, "OnLikeFacebook")]
    [InlineData(MissionAction.Misc, (int)MiscTarget.GetDailyReward, "OnGetDailyReward")]
    [InlineData(MissionAction.Misc, (int)MiscTarget.UpgradeSkill, "OnUpgradeSkill")]
    [InlineData(MissionAction.Misc, (int)MiscTarget.UseBooster, "OnUseBooster")]
    [InlineData(MissionAction.Misc, (int)MiscTarget.HitCheckpoint, "OnHitCheckpoint")]
    public void MissionManagerHooksAdvanceOnlyTheMissionTheyMatch(MissionAction action, int target, string hook)
    {
        BootWithMissions();
        // The format string fills the a field with the action and the b field with the target, so
        // each case loads a mission for one hook.
        Mission mission = LaunchWithSavedMission(string.Format("[id:8,a:{0},b:{1},c:2,d:0,e:0]", (int)action, target));
        var hooks = new Dictionary<string, Action>
        {
            { "AirAttackDoubleHit", () => MissionManager.OnPlayerAttack(SkillTarget.AirAttackDoubleHit) },
            { "Shoot", () => MissionManager.OnPlayerAttack(SkillTarget.Shoot) },
            { "SecretArea", () => MissionManager.OnDiscover(DiscoveryTarget.SecretArea) },
            { "OnRateGame", MissionManager.OnRateGame }, { "OnLikeFacebook", MissionManager.OnLikeFacebook },
            { "OnGetDailyReward", MissionManager.OnGetDailyReward }, { "OnUpgradeSkill", MissionManager.OnUpgradeSkill },
            { "OnUseBooster", MissionManager.OnUseBooster }, { "OnHitCheckpoint", MissionManager.OnHitCheckpoint },
        };
        // Every other hook, plus a normal kill and finding a secret item, must leave the count at
        // 0 before the matching hook adds exactly 1.
        MissionManager.OnPlayerAttack(SkillTarget.NormalKill);
        MissionManager.OnDiscover(DiscoveryTarget.SecretItem);
        foreach (var other in hooks.Where(h => h.Key != hook))
        {
            other.Value();
        }
        Assert.Equal(0, mission.Count);

        hooks[hook]();

        Assert.Equal(1, mission.Count);
        Assert.Equal(mission.Serialize(), GamePrefs.MissionJson);
    }

    [Fact]
    public void PoolPicksStayWithinTheMissionLevelWhichRisesAsEachLevelIsUsedUp()
    {
        BootWithMissions();
        // Skips past the start list so every one of the 120 recorded picks comes from the pool.
        Replace(3);
        var picks = new List<Tuple<MissionLevel, int>>();
        for (int i = 0; i < 120; i++)
        {
            MissionManager.ReplaceMission();
            // The stored maximum level is read after each pick, so each pair shows the level in
            // force when that mission was chosen.
            picks.Add(Tuple.Create(Current.Level, GamePrefs.MissionMaxLevel));
        }

        Assert.Equal(MissionLevel.Easy, picks[0].Item1);
        // A pick's level plus one never exceeds the stored maximum; the maximum must reach
        // LevelCount and a Hard mission must show up.
        Assert.All(picks, p => Assert.True((int)p.Item1 + 1 <= p.Item2));
        Assert.Contains(picks, p => p.Item1 == MissionLevel.Hard);
        Assert.Equal(Mission.LevelCount, GamePrefs.MissionMaxLevel);
    }

    [Fact]
    public void PoolNeverGivesTheSameActionAndTargetTwiceInARow()
    {
        BootWithMissions();
        List<Mission> picks = Replace(150);

        for (int i = 1; i < picks.Count; i++)
        {
            // Two picks in a row may share the action or the target, but not both.
            Assert.False(picks[i].Action == picks[i - 1].Action && picks[i].TargetId == picks[i - 1].TargetId);
        }
    }

    [Fact]
    public void PoolOffersOnlyWhatProgressAndSkillsHaveUnlocked()
    {
        BootWithMissions();
        var locked = new[] { Tuple.Create(MissionAction.Defeat, (int)DefeatTarget.Snail), Tuple.Create(MissionAction.Defeat, (int)DefeatTarget.Bird),
            Tuple.Create(MissionAction.Skill, (int)SkillTarget.Shoot), Tuple.Create(MissionAction.Collect, (int)CollectionTarget.Gun),
            Tuple.Create(MissionAction.Misc, (int)MiscTarget.RateGame) };
        Func<List<Mission>, IEnumerable<Tuple<MissionAction, int>>> offered = missions => missions.Select(m => Tuple.Create(m.Action, m.TargetId));

        // Before stage 2-1 opens and shooting is upgraded, 150 picks must include none of the five
        // locked pairs.
        Assert.Empty(offered(Replace(150)).Intersect(locked));

        StageDataManager.UnlockToStage(2, 1);
        GamePrefs.ShootingAttackLevel = 1;
        // Intersect drops duplicates, so a count of five means each locked pair was offered at
        // least once in 200 picks.
        Assert.Equal(locked.Length, offered(Replace(200)).Intersect(locked).Count());
    }

    [Theory]
    [InlineData(MiscTarget.RateGame)]
    [InlineData(MiscTarget.LikeFacebook)]
    public void RateAndLikeMissionsAreOfferedOnlyUntilDone(MiscTarget target)
    {
        BootWithMissions();
        StageDataManager.UnlockToStage(1, 3);
        // Replaces until the rate or like mission is current, stopping after 400 tries.
        for (int i = 0; i < 400 && !(Current.Action == MissionAction.Misc && Current.TargetId == (int)target); i++)
        {
            MissionManager.ReplaceMission();
        }

        if (target == MiscTarget.RateGame)
        {
            MissionManager.OnRateGame();
        }
        else
        {
            MissionManager.OnLikeFacebook();
        }

        Assert.True(Current.IsCompleted);
        Assert.True(target == MiscTarget.RateGame ? GamePrefs.RatedGame : GamePrefs.LikedFacebook);
        // Once done and recorded in GamePrefs, that mission must not come back in 200 more picks.
        Assert.DoesNotContain(Replace(200), m => m.Action == MissionAction.Misc && m.TargetId == (int)target);
    }

    [Theory]
    [InlineData("[id:7,a:1,b:4,c:9,d:2,e:0]", "[id:7,a:1,b:4,c:9,d:5,e:0]", true, "[id:7,a:1,b:4,c:9,d:5,e:0]")]
    [InlineData("[id:7,a:1,b:4,c:9,d:6,e:0]", "[id:7,a:1,b:4,c:9,d:5,e:0]", false, "[id:7,a:1,b:4,c:9,d:6,e:0]")]
    [InlineData("[id:7,a:1,b:4,c:9,d:6,e:0]", "[id:3,a:0,b:1,c:5,d:1,e:0]", false, "[id:3,a:0,b:1,c:5,d:1,e:0]")]
    [InlineData("[id:7,a:1,b:4,c:9,d:2,e:0]", "[id:3,a:0,b:1,c:5,d:4,e:0]", true, "[id:7,a:1,b:4,c:9,d:2,e:0]")]
    public void CloudMergeKeepsTheHigherCountOfTheSameMissionElseTheLatestSide(string local, string cloud, bool localLatest, string merged)
    {
        // The first two cases hold the same mission and differ only in d, and the higher d wins
        // whichever side is newer. The last two hold different missions, and the newer side is
        // kept whole.
        Assert.Equal(merged, Mission.Sync(local, cloud, localLatest));
    }
}
