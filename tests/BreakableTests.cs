/*
 * Checks breakable objects in a stage built by Play: a chest that shakes and drops its items, a
 * door that blocks the hero, and an ads chest whose TV heals him only after a finished ad. Helpers
 * build chest items by reflection, tap attack until a target is destroyed, read a visual's signed
 * tilt and look for a shown notification by name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Monetization;
using Xunit;

public class BreakableTests : FieldScene
{
    private static ChestItem Drop(ItemType type, int level, int count)
    {
        var item = new ChestItem();
        Set(item, "_type", type, "_level", level, "_count", count);
        return item;
    }

    /// <summary>
    /// Hits with the hero's first melee hit, one press at a time, until the target is gone (at most hits times).
    /// </summary>
    private static int HitUntilGone(Object target, int hits)
    {
        int taps = 0;
        // A destroyed target compares equal to null under the engine's Object equality; each tap
        // waits at most 36 frames for it.
        for (; taps < hits && target != null; taps++)
        {
            StageScene.Tap(ControlButtonType.Attack);
            for (int i = 0; i < 36 && target != null; i++)
                EngineLoop.Frame();
        }
        return taps;
    }

    private static float Tilt(Transform visual)
    {
        // Euler angles lie in [0, 360), so 355 is mapped to -5.
        float z = visual.localRotation.eulerAngles.z;
        return z > 180 ? z - 360 : z;
    }

    private static bool Shown(NotificationText text)
    {
        // A notification is found by an object named after the enum value, such as NotReady.
        return Object.FindObjectsOfType<GameObject>().Any(go => go.name == text.ToString());
    }

    [Fact]
    public void ChestShakesUnderEachHitAndBreaksAtItsLastDroppingItsItems()
    {
        Chest chest = null;
        Transform visual = null;
        Player hero = Play(areas =>
        {
            GameObject go = StageScene.Body("Chest", "Default", new Vector2(1, 1), new Vector3(1.2f, 0));
            visual = new GameObject("Visual").transform;
            visual.SetParent(go.transform, false);
            chest = go.AddComponent<Chest>();
            Set(chest, "_destroyedEffect", Effect(), "_items", new[] { Drop(ItemType.Coin, 2, 3), Drop(ItemType.Mana, 1, 0), Drop(ItemType.Gem, 1, 1) });
            go.SetActive(true);
        });
        // Twice a hit plus one takes three hits: the tap below and the two that HitUntilGone
        // counts.
        SetField(chest, "_hp", 2 * hero.GetGroundAttackDamage(1) + 1);

        StageScene.Tap(ControlButtonType.Attack);
        float tilt = 0;
        for (int i = 0; i < 40; i++)
        {
            EngineLoop.Frame();
            tilt = Mathf.Max(tilt, Mathf.Abs(Tilt(visual)));
        }

        // The first hit tilts the visual 3 to 10 degrees at most, it settles upright within 40
        // frames and nothing drops yet.
        Assert.InRange(tilt, 3f, 10f);
        Assert.Equal(0f, Tilt(visual), 1);
        Assert.Empty(Items());
        Assert.Equal(2, HitUntilGone(chest, 3));
        Assert.True(chest == null);
        // Coin level 2 with count 3 drops three coins, the mana with count 0 none and the gem one.
        Assert.Equal(new[] { "Coin2", "Coin2", "Coin2", "Gem1" }, Items().Select(i => i.ItemType + "" + i.Level).OrderBy(s => s));
    }

    [Fact]
    public void DoorBlocksTheHeroUntilHisHitsBreakIt()
    {
        Door door = null;
        Player hero = Play(areas =>
        {
            GameObject go = StageScene.Body("Door", "Default", new Vector2(0.5f, 2), new Vector3(2f, 0));
            new GameObject("Look").AddComponent<Animator>().transform.SetParent(go.transform, false);
            door = go.AddComponent<Door>();
            Set(door, "_destroyedEffect", Effect());
            go.SetActive(true);
        });
        // With the same three-hit HP, the hero walking right stops between 0.8 and 1.4, short of
        // the door at x=2.
        SetField(door, "_hp", 2 * hero.GetGroundAttackDamage(1) + 1);

        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(1f);
        StageScene.Release(ControlButtonType.Right);
        float blockedAt = hero.transform.position.x;
        int taps = HitUntilGone(door, 4);
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(0.5f);

        Assert.InRange(blockedAt, 0.8f, 1.4f);
        Assert.Equal(3, taps);
        Assert.True(door == null);
        Assert.True(hero.transform.position.x > 2.5f);
    }

    [Fact]
    public void AdsChestBrokenByTheHeroLeavesItsTvWhichRewardsHimOnlyAfterAWatchedAd()
    {
        AdsChest chest = null;
        AdsTV tv = null;
        Player hero = Play(areas =>
        {
            var box = new GameObject("AdsBox");
            box.SetActive(false);
            box.transform.position = new Vector3(1.5f, 0);
            GameObject crate = StageScene.Body("Chest", "Default", new Vector2(1, 1), new Vector3(1.5f, 0));
            crate.transform.SetParent(box.transform, true);
            new GameObject("Visual").transform.SetParent(crate.transform, false);
            crate.SetActive(true);
            GameObject screen = StageScene.Body("Screen", "Default", new Vector2(0.8f, 0.8f), new Vector3(1.5f, 0));
            tv = new GameObject("TV").AddComponent<AdsTV>();
            tv.gameObject.AddComponent<Animator>();
            tv.transform.SetParent(box.transform, false);
            screen.transform.SetParent(tv.transform, true);
            screen.SetActive(true);
            chest = crate.AddComponent<AdsChest>();
            Set(chest, "_destroyedEffect", Effect(), "_adsTV", tv);
            box.SetActive(true);
        });
        // HP is cut to a tenth so the heal has room to show.
        hero.Hp = hero.TotalHp / 10;
        int hp = hero.Hp;

        // The tap breaks the chest; walking into the TV with no ad ready shows the not-ready note
        // and leaves the TV and no items.
        StageScene.Tap(ControlButtonType.Attack);
        EngineLoop.Run(0.5f);
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(0.5f);
        StageScene.Release(ControlButtonType.Right);
        bool notReady = Shown(NotificationText.NotReady);
        EngineLoop.Run(1.5f);
        bool tvAfterNoAd = tv != null;
        int itemsAfterNoAd = Items().Count;
        // Walking away and back makes a second approach, now with a finished ad ready, and the TV
        // goes.
        StageScene.Press(ControlButtonType.Left);
        EngineLoop.Run(0.6f);
        StageScene.Release(ControlButtonType.Left);
        AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ShowResult.Finished);
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(0.6f);
        StageScene.Release(ControlButtonType.Right);
        EngineLoop.Run(0.2f);

        Assert.True(chest == null);
        Assert.True(notReady);
        Assert.True(tvAfterNoAd);
        Assert.Equal(0, itemsAfterNoAd);
        Assert.True(tv == null);
        EngineLoop.Run(1f);
        // A second later the hero has gained exactly the max-level HP item's value.
        Assert.Equal(hp + SingletonScriptableObject<ItemConfig>.Instance.GetItemData(ItemType.Hp, Configs.HpMaxLevel).Value, hero.Hp);
    }
}
