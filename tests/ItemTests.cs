/*
 * Checks the item life cycle in play: spreading, flight, bounce, landing, becoming ready,
 * collection by the hero, blinking before expiry, pooled reuse, and the two spawners. Tests start
 * with Play, make items through ItemManager or ItemSpread, step the engine with EngineLoop.Run or
 * Frame, and read the live items back through Items(). Coin animation must be put on the prefabs
 * before any coin is made, so AnimateCoins is called inside the Play setup callback.
 */
using System.Collections.Generic;
using System.Linq;
using Cydavia.Shapes;
using UnityEngine;
using Xunit;

public class ItemTests : FieldScene
{
    /// <summary>
    /// Four distinct sprites whose array index identifies which animation frame a renderer is
    /// showing.
    /// </summary>
    private static readonly Sprite[] Frames = { new Sprite(), new Sprite(), new Sprite(), new Sprite() };

    /// <summary>
    /// Gives the coin prefabs of levels 1 and 3 their frame animation, as the coin prefabs hold it.
    /// </summary>
    private static void AnimateCoins()
    {
        // One config is shared by both levels and holds the same four frames for each.
        var config = ScriptableObject.CreateInstance<AnimationItemConfig>();
        Set(config, "_coinLv1s", Frames, "_coinLv3s", Frames);
        foreach (int level in new[] { 1, 3 })
        {
            GameObject prefab = SingletonScriptableObject<ItemConfig>.Instance.GetItemData(ItemType.Coin, level).Prefab;
            // The component goes on the prefab itself, so every coin made from it afterwards
            // carries the animation.
            Set(prefab.AddComponent<AnimationItem>(), "_config", config, "_level", level);
        }
    }

    /// <summary>
    /// Creates one item through ItemManager and returns its ItemObject; the pooling test relies on
    /// this returning a released instance.
    /// </summary>
    private static ItemObject Take(ItemType type, int level)
    {
        return ItemManager.CreateItem(type, level).GetComponent<ItemObject>();
    }

    [Fact]
    public void SpreadCoinsFlyLandBecomeReadyAndTheHeroWalkingOverThemCollectsThemAll()
    {
        Play();
        Mission mission = Mission.Deserialize("[id:6,a:1,b:0,c:500,d:0,e:0]");
        int coins = GamePrefs.Coin;

        // Three level-2 coins are spread around (4, 1); at 5 each, as the touch test below shows,
        // collecting them all adds 15.
        ItemSpread.SpreadItemEvenly(ItemType.Coin, new Vector3(4, 1), 3, 2, ForceRangeType.Small);
        List<ItemObject> spread = Items();
        EngineLoop.Run(0.3f);
        // After 0.3 s none may be ready and at least one must be above 1.5, so the coins are still
        // in flight before they settle.
        bool readyInFlight = spread.Any(i => i.IsReady);
        float highest = spread.Max(i => i.transform.position.y);
        EngineLoop.Run(1.7f);

        Assert.Equal(3, spread.Count);
        Assert.False(readyInFlight);
        Assert.True(highest > 1.5f);
        Assert.All(spread, i => Assert.True(i.IsReady));
        Assert.All(spread, i => Assert.InRange(i.transform.position.y, 0.05f, 0.2f));
        // Once the xs are sorted, the middle coin must land at 4 and the outer two more than 0.4
        // to either side.
        float[] xs = spread.Select(i => i.transform.position.x).OrderBy(x => x).ToArray();
        Assert.True(xs[0] < 3.6f && xs[2] > 4.4f);
        Assert.Equal(4f, xs[1], 2);
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(2.5f);
        StageScene.Release(ControlButtonType.Right);
        Assert.Empty(Items());
        Assert.Equal(coins + 15, GamePrefs.Coin);
        // The deserialized mission's count must rise by the same 15 coins.
        Assert.Equal(15, mission.Count);
    }

    [Fact]
    public void ItemTouchingTheHeroIsCollectedTheMomentItBecomesReady()
    {
        Play();
        int coins = GamePrefs.Coin;

        // The coin is spread at (0, 0.3), where the hero stands after Play, so it touches him from
        // the start.
        Take(ItemType.Coin, 1).Spread(new Vector3(0, 0.3f), 0, 3);
        EngineLoop.Run(0.45f);
        // The coin becomes ready between 0.45 s and 0.55 s and is taken at once, so no coin is
        // counted before and exactly one after.
        int before = GamePrefs.Coin;
        EngineLoop.Run(0.1f);

        Assert.Equal(coins, before);
        Assert.Equal(coins + 1, GamePrefs.Coin);
        Assert.Empty(Items());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SpreadItemLeftLyingBlinksBeforeItsLifeTimeEndsThenGoesBackToItsPoolForTheNextDrop(bool animated)
    {
        Play(areas =>
        {
            if (animated)
                AnimateCoins();
        });
        ItemObject coin = Take(ItemType.Coin, 1);
        coin.Spread(new Vector3(6, 1), 0, 0);
        var renderer = coin.GetComponent<SpriteRenderer>();

        // After 7.8 s the coin must stay visible for six frames and then show both hidden and
        // visible frames over the next 30. Two seconds later it is inactive.
        EngineLoop.Run(7.8f);
        bool steady = Enumerable.Range(0, 6).All(i => { EngineLoop.Frame(); return renderer.enabled; });
        var shown = new List<bool>();
        for (int i = 0; i < 30; i++)
        {
            EngineLoop.Frame();
            shown.Add(renderer.enabled);
        }
        EngineLoop.Run(2f);

        Assert.True(steady);
        Assert.Contains(false, shown);
        Assert.Contains(true, shown);
        Assert.False(coin.gameObject.activeSelf);
        ItemObject next = Take(ItemType.Coin, 1);
        // The next Take returns the same released instance, and Spread resets it to visible and
        // not ready. With that instance back in use, a further Take yields a different object.
        Assert.Same(coin, next);
        next.Spread(new Vector3(6, 1), 0, 0);
        Assert.True(renderer.enabled);
        Assert.False(next.IsReady);
        Assert.NotSame(coin, Take(ItemType.Coin, 1));
    }

    [Fact]
    public void FallingItemBouncesBackWithItsBounceShareOfSpeedThenGroundDragStopsItsSlide()
    {
        Play();
        ItemObject coin = Take(ItemType.Coin, 1);

        coin.Spread(new Vector3(5, 3), 2, 0);
        var path = new List<Vector3>();
        for (int i = 0; i < 150; i++)
        {
            EngineLoop.Frame();
            path.Add(coin.transform.position);
        }

        // landed is the first frame below 0.2. rebound is the highest point over the next 40
        // frames, minus the 0.15 rest height.
        int landed = path.FindIndex(p => p.y < 0.2f);
        float rebound = path.Skip(landed).Take(40).Max(p => p.y) - 0.15f;
        float fall = 3 - 0.15f;
        // The expected rebound is fall × 0.4 × 0.4, within ±20%. Here 2.85 × 0.16 ≈ 0.456, so the
        // range is about 0.365 to 0.547.
        Assert.InRange(rebound, fall * 0.4f * 0.4f * 0.8f, fall * 0.4f * 0.4f * 1.2f);
        Assert.InRange(path[landed].x - 5, 0.8f, 1.1f);
        // The last two frames match in x to three decimals, so the slide has stopped.
        Assert.Equal(path[148].x, path[149].x, 3);
        Assert.InRange(path[149].y, 0.05f, 0.2f);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ItemSpawnerPutsAReadyItemOnItsSpotOrSpreadsItThenRemovesItself(bool spread)
    {
        Play(areas =>
        {
            var marker = new GameObject("ItemSpawner");
            marker.SetActive(false);
            marker.transform.position = new Vector3(5, 2);
            // The fields are set while the marker is inactive, so they are in place when
            // activation runs the spawner.
            Set(marker.AddComponent<ItemSpawner>(), "_itemType", ItemType.Mana, "_level", 2, "_spreadOnSpawn", spread);
            marker.SetActive(true);
        });

        ItemObject item = Items().Single();

        Assert.Null(Object.FindObjectOfType<ItemSpawner>());
        Assert.Equal(ItemType.Mana, item.ItemType);
        // A level-2 mana item is worth 20.
        Assert.Equal(20, item.Value);
        Assert.Equal(!spread, item.IsReady);
        Assert.Equal(!spread, item.transform.position == new Vector3(5, 2));
        // After 11 s a spread item has expired and returned to its pool, while a placed item is
        // still there.
        EngineLoop.Run(11f);
        Assert.Equal(!spread, item.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(ShapeType.Line, "5,1 5.9,1 6.8,1")]
    [InlineData(ShapeType.Rectangle, "5,1 5.9,1 6.8,1 5,1.9 5.9,1.9 6.8,1.9")]
    public void ShapedSpawnerPutsAnItemOnEveryPointOfItsShapeEachOnTheNextFrame(ShapeType shape, string points)
    {
        Play(areas =>
        {
            AnimateCoins();
            var spawner = new GameObject("ShapedItemSpawner");
            spawner.SetActive(false);
            spawner.transform.position = new Vector3(5, 1);
            Set(spawner.AddComponent<ShapedItemSpawner>(), "_item", new ItemTypeLevel(ItemType.Coin, 3), "_shapeType", shape,
                "_line", new Line(), "_rectangle", new Rectangle());
            spawner.SetActive(true);
        });

        // Items are sorted by y, then by x, to match the order of the expected string.
        List<ItemObject> items = Items().OrderBy(i => i.transform.position.y).ThenBy(i => i.transform.position.x).ToList();
        int[] frames = items.Select(i => System.Array.IndexOf(Frames, i.GetComponent<SpriteRenderer>().sprite)).ToArray();

        Assert.Equal(points, string.Join(" ", items.Select(i => (Mathf.Round(i.transform.position.x * 10) / 10) + "," + (Mathf.Round(i.transform.position.y * 10) / 10))));
        // Each sprite index must follow the previous one modulo 4, starting from the first item's
        // frame, which fits items placed one frame apart.
        Assert.Equal(Enumerable.Range(frames[0], items.Count).Select(f => f % Frames.Length), frames);
        Assert.All(items, i => Assert.True(i.IsReady && i.Level == 3));
        Assert.Null(Object.FindObjectOfType<ShapedItemSpawner>());
    }

    [Theory]
    [InlineData(ItemType.Coin, 2, 30, 5, 0, 0)]
    [InlineData(ItemType.Gem, 1, 30, 0, 1, 0)]
    [InlineData(ItemType.HP, 2, 30, 0, 0, 20)]
    [InlineData(ItemType.HP, 2, 0, 0, 0, 0)]
    public void HeroTouchingAReadyItemGetsItsValue(ItemType type, int level, int hurt, int coins, int gems, int healed)
    {
        Player hero = Play();
        hero.Hp -= hurt;
        int coin = GamePrefs.Coin, gem = GamePrefs.Gem, hp = hero.Hp;

        ItemManager.CreateStaticItem(new Vector3(0.2f, 0.5f), type, level);
        EngineLoop.Run(0.1f);

        Assert.Equal(coin + coins, GamePrefs.Coin);
        Assert.Equal(gem + gems, GamePrefs.Gem);
        Assert.Equal(hp + healed, hero.Hp);
        Assert.Equal(hurt == 0 ? 1 : 0, Items().Count);
    }
}
