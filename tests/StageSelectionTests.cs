/*
 * Checks the stage-selection map menu against saved progress. Each test boots the game, writes
 * progress through StageDataManager and GamePrefs, opens the map, then drives it with clicks,
 * pointer events and EngineLoop time steps before asserting on pages, buttons, saved values and
 * the active scene. The helpers read the live Selection hierarchy from MenuScene, so assertions
 * see what the player would see. The last group checks the progress rules under the map: star
 * flags, levels from stars, next-stage unlocks, zone prices and a flash effect. Saves are written
 * after Boot and before OpenMap, because the map reads them when it is built.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Monetization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StageSelectionTests : MenuScene
{
    /// <summary>
    /// The page scroller. Its ScrollRoot holds ZoneCount + 2 children, and the tests treat page
    /// index and zone number as the same value.
    /// </summary>
    private static HorizontalScrollSnap Pages
    {
        get { return Selection.HorizontalScrollSnap; }
    }

    /// <summary>
    /// Index 0 is the shop page, 1 to ZoneCount are the zones, and ZoneCount + 1 is the coming-soon
    /// page. Callers can therefore pass a zone number directly.
    /// </summary>
    private static Transform Page(int index)
    {
        return Pages.ScrollRoot.GetChild(index);
    }

    /// <summary>
    /// Returns null when the button has no active "Stars(Clone)" child, otherwise the active state
    /// of its first three star children. This separates a stage that shows no stars from an open
    /// stage with zero stars, which returns three falses.
    /// </summary>
    private static bool[] StarsShown(int zone, int stage)
    {
        Transform stars = StageButtonOf(zone, stage).transform.Find("Stars(Clone)");
        return stars == null || !stars.gameObject.activeSelf ? null
            : Enumerable.Range(0, 3).Select(i => stars.GetChild(i).gameObject.activeSelf).ToArray();
    }

    private static bool Interactable(int zone, int stage)
    {
        return StageButtonOf(zone, stage).GetComponent<Button>().interactable;
    }

    /// <summary>
    /// Returns the first ShopBuyButton anywhere under the zone's page. The tests read null as "zone
    /// already bought or open".
    /// </summary>
    private static ShopBuyButton ZoneUnlockButton(int zone)
    {
        return Page(zone).GetComponentInChildren<ShopBuyButton>();
    }

    /// <summary>
    /// Reuses one pointer event for begin, drag and end. The 0.5 s between begin and drag makes the
    /// gesture slow, so the snap goes by distance rather than by flick.
    /// </summary>
    private static void Drag(float deltaX)
    {
        var data = new PointerEventData(EventSystem.current) { delta = new Vector2(deltaX, 0f) };
        Pages.OnBeginDrag(data);
        EngineLoop.Run(0.5f);
        Pages.OnDrag(data);
        Pages.OnEndDrag(data);
    }

    [Fact]
    public void MapBuildsFromTheSaveWithStarsCheckpointAndLockedStagesAndZones()
    {
        Boot();
        StageDataManager.UnlockToStage(1, 3);
        StageDataManager.SetStar(1, 1, StarFlag.Star1 | StarFlag.Star3);
        GamePrefs.CheckpointJson = new CheckpointData(1, 2, 1, 0, 100, 100, 100, -1, -1, false).Serialize();

        OpenMap();

        // Shop page, one page per zone and the coming-soon page.
        Assert.Equal(Configs.ZoneCount + 2, Pages.ScrollRoot.childCount);
        // Row 0 of the zone buttons holds one child per open zone; only zone 1 is open here.
        Assert.Equal(1, Selection.ZoneButtons.transform.GetChild(0).childCount);
        // The flags Star1 | Star3 light two of the three stars. The test sorts the values because
        // it only checks how many are lit.
        Assert.Equal(new[] { true, true, false }, StarsShown(1, 1).OrderByDescending(b => b));
        Assert.Equal(new[] { false, false, false }, StarsShown(1, 3));
        // Stage 1-5 is neither open nor next after an open stage, so no star group is active.
        Assert.Null(StarsShown(1, 5));
        // The checkpoint marker follows the checkpoint's zone and stage arguments (1, 2), not the
        // furthest open stage.
        Assert.NotNull(StageButtonOf(1, 2).transform.Find("Checkpoint(Clone)"));
        Assert.Null(StageButtonOf(1, 3).transform.Find("Checkpoint(Clone)"));
        Assert.True(Interactable(1, 3));
        // Stage 1-4 is still locked but directly follows the last open stage, so it stays
        // clickable for the ad unlock.
        Assert.True(Interactable(1, 4));
        Assert.False(Interactable(1, 5));
        Assert.NotNull(Page(2).Find("LockZone(Clone)"));
        // From 1-3, stages 1-4 to 1-8 are still locked: 3,000 + 5 × 300 = 4,500 (see the price
        // theory below).
        Assert.Equal("4,500", ZoneUnlockButton(2).Text.text);
        Assert.Null(Page(1).GetComponentInChildren<ShopBuyButton>());
        Assert.Equal(1, Pages.PageIndex);
    }

    [Theory]
    [InlineData(4, 7, false)]
    [InlineData(4, 8, true)]
    public void TheComingSoonPageShowsItsSignOnceTheLastStageIsOpen(int zone, int stage, bool sign)
    {
        // The inline data treats 4-8 as the last stage, so the sign appears only once it is open.
        Boot();
        StageDataManager.UnlockToStage(zone, stage);

        OpenMap();

        Assert.Equal(sign, Page(Configs.ZoneCount + 1).Find("ComingSoon(Clone)") != null);
        Assert.All(Enumerable.Range(1, Configs.ZoneCount), z => Assert.Null(ZoneUnlockButton(z)));
        Assert.Equal(Configs.ZoneCount, Selection.ZoneButtons.transform.GetChild(0).childCount);
    }

    [Fact]
    public void ClickingAnUnlockedStageRecordsItAndLoadsItsScene()
    {
        Boot();
        StageDataManager.UnlockToStage(1, 3);
        OpenMap();

        Click(StageButtonOf(1, 3));
        // One frame lets the click's scene load take effect before the scene name is read.
        EngineLoop.Frame();

        Assert.Equal(3, GamePrefs.CurrentStage);
        Assert.Equal(1, GamePrefs.CurrentZone);
        Assert.Equal("Stage1-3", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(true, "Stage1-3")]
    [InlineData(false, TransitionManager.StageSelectionScene)]
    public void PlayingAnotherStageThanTheCheckpointsAsksFirst(bool ok, string scene)
    {
        Boot();
        StageDataManager.UnlockToStage(1, 3);
        GamePrefs.CheckpointJson = new CheckpointData(1, 2, 1, 0, 100, 100, 100, -1, -1, false).Serialize();
        OpenMap();

        Click(StageButtonOf(1, 3));
        EngineLoop.Frame();
        // The popup names the saved checkpoint's zone and stage. AnswerPopup then either loads 1-3
        // or keeps the map scene open.
        Assert.Equal(string.Format(Configs.TextOverwriteCheckpointDataFormat, 1, 2), PopupMessage());
        AnswerPopup(ok);

        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PayingForAZoneUnlocksItsFirstStageTakesThePriceAndShowsItsStages()
    {
        Boot();
        // From the boot state the zone 2 price is 5,100, so 6,000 leaves 900 after buying.
        GamePrefs.Coin = 6000;
        OpenMap();

        Click(ZoneUnlockButton(2));
        Transform row = Selection.ZoneButtons.transform.GetChild(0).GetChild(1);
        // The new zone's button row starts 600 units below and slides up. Input is blocked
        // meanwhile and is released when the slide ends.
        Assert.Equal(-600f, row.localPosition.y, 3);
        Assert.False(Selection.GetComponentInChildren<IgnoreRaycast>().interactable);
        EngineLoop.Run(2f);

        Assert.Equal(0f, row.localPosition.y, 3);
        Assert.Equal(Color.white, Page(2).Find("Layer/Hill").GetComponent<Image>().color);
        Assert.Equal(900, GamePrefs.Coin);
        Assert.True(StageDataManager.IsZoneUnlocked(2));
        // Buying zone 2 also opens every earlier stage up to 1-8, but only the first stage of zone
        // 2.
        Assert.True(StageDataManager.GetStageData(1, 8).IsUnlocked);
        Assert.False(StageDataManager.GetStageData(2, 2).IsUnlocked);
        Assert.Equal(2, Selection.ZoneButtons.transform.GetChild(0).childCount);
        Assert.True(Interactable(2, 1));
        Assert.Null(ZoneUnlockButton(2));
        Assert.Equal(2, Pages.PageIndex);
        Assert.True(Selection.GetComponentInChildren<IgnoreRaycast>().interactable);
    }

    [Fact]
    public void TooFewCoinsForAZoneIsRefusedAndTheShopShowsCoinPacks()
    {
        Boot();
        // 5,000 is below the 5,100 price, so nothing is spent. The map moves to page 0, the shop
        // page.
        GamePrefs.Coin = 5000;
        OpenMap();

        Click(ZoneUnlockButton(2));
        EngineLoop.Run(1f);

        Assert.Equal(5000, GamePrefs.Coin);
        Assert.False(StageDataManager.IsZoneUnlocked(2));
        Assert.NotNull(ZoneUnlockButton(2));
        Assert.Equal(0, Pages.PageIndex);
    }

    [Fact]
    public void TheLockedStageAfterAnOpenOneUnlocksOnlyByAWatchedAdThenPlays()
    {
        Boot();
        SetMessagePopupPrefab();
        OpenMap();

        Click(StageButtonOf(1, 2));
        // With no ad ready, clicking the next locked stage only shows the "ads not ready" message
        // and leaves the stage locked.
        EngineLoop.Run(1f);
        Assert.Equal(Configs.TextAdsNotReady, PopupMessage());
        AnswerPopup(true);
        Assert.False(StageDataManager.GetStageData(1, 2).IsUnlocked);

        // Once a rewarded video is ready and ends as Finished, the same click unlocks 1-2 and
        // loads it.
        AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ShowResult.Finished);
        Click(StageButtonOf(1, 2));
        EngineLoop.Run(1f);

        Assert.True(StageDataManager.GetStageData(1, 2).IsUnlocked);
        Assert.Equal("Stage1-2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AStageOpenedByTheLastWinPlaysItsUnlockThenTheNextZonesPriceDropsUntilScrolledTo()
    {
        Boot();
        GamePrefs.SetCurrentStage(1, 1);
        // Opening 1-2 from a win on 1-1 marks it as newly unlocked. The map then plays its unlock
        // with input blocked and the button off.
        StageDataManager.UnlockNextStage();
        GamePrefs.UnlockShop = 1;
        OpenMap();
        Assert.False(Interactable(1, 2));
        Assert.False(Selection.GetComponentInChildren<IgnoreRaycast>().interactable);

        EngineLoop.Run(3f);

        Assert.True(Interactable(1, 2));
        // After the unlock plays, the new-unlock marker resets to -1 and UnlockShop steps from 1
        // to 2.
        Assert.Equal(-1, GamePrefs.NewUnlockZone);
        Assert.Equal(2, GamePrefs.UnlockShop);
        Assert.True(Selection.GetComponentInChildren<IgnoreRaycast>().interactable);
        UnlockZoneNotify notify = Object.FindObjectOfType<UnlockZoneNotify>();
        // With 1-2 open, six zone-1 stages stay locked: 3,000 + 6 × 300 = 4,800. This notice shows
        // the price without a thousands separator.
        Assert.Equal("4800", notify.GetComponentInChildren<Text>().text);
        Assert.False(GamePrefs.SeenZoneUnlockNotify);

        // Clicking the notice scrolls to zone 2's page, records that it was seen and removes the
        // notice.
        Click(notify);
        EngineLoop.Run(1f);

        Assert.Equal(2, Pages.PageIndex);
        Assert.True(GamePrefs.SeenZoneUnlockNotify);
        Assert.Null(Object.FindObjectOfType<UnlockZoneNotify>());
    }

    [Fact]
    public void DraggingToTheNextZoneMovesItsLayersBlendsTheColourAndDrivesTheTruckThere()
    {
        Boot();
        StageDataManager.UnlockToStage(2, 1);
        OpenMap();
        Transform truck = Selection.GetComponentInChildren<StageSelectionHighway>().transform.Find("Truck");
        float truckX = truck.localPosition.x;
        var pages = new[] { Page(1).Find("Layer"), Page(2).Find("Layer") };

        // Half a page is 960 units. At that point zone 1's layer sits at -150 and zone 2's at
        // +150, and the zone colour is the halfway blend.
        Drag(-960f);

        Assert.Equal(-150f, pages[0].localPosition.x, 3);
        Assert.Equal(150f, pages[1].localPosition.x, 3);
        Color half = Color.Lerp(ZoneConfig.Instance.GetZoneData(1).ZoneColor, ZoneConfig.Instance.GetZoneData(2).ZoneColor, 0.5f);
        Assert.Equal(half, Selection.GetComponentInChildren<StageSelectionZoneColor>().GetComponent<Image>().color);
        EngineLoop.Run(1f);

        Assert.Equal(2, Pages.PageIndex);
        // Once snapped to page 2, that page's layer is centred and the colour is fully zone 2's.
        Assert.Equal(0f, pages[1].localPosition.x, 3);
        Assert.Equal(ZoneConfig.Instance.GetZoneData(2).ZoneColor, Selection.GetComponentInChildren<StageSelectionZoneColor>().GetComponent<Image>().color);
        EngineLoop.Run(0.5f);
        // The truck moves one page width (1,920 units) after the snap ends.
        Assert.Equal(truckX + 1920f, truck.localPosition.x, 3);
        Assert.Equal(-2000f, Selection.ZoneButtons.transform.GetChild(0).localPosition.x, 3);
        Assert.Equal(-40f, truck.parent.Find("Road").localPosition.x, 2);
    }

    [Theory]
    [InlineData(-700f, 0.5f, 1)]
    [InlineData(-1100f, 0.5f, 2)]
    [InlineData(-300f, 0.05f, 2)]
    [InlineData(300f, 0.05f, 0)]
    [InlineData(-1100f, 0.05f, 2)]
    public void ADragSnapsToTheNearestPageOrOnePageOnAFastFlick(float deltaX, float seconds, int page)
    {
        Boot();
        OpenMap();
        var data = new PointerEventData(EventSystem.current) { delta = new Vector2(deltaX, 0f) };

        Pages.OnBeginDrag(data);
        EngineLoop.Run(seconds);
        Pages.OnDrag(data);
        Pages.OnEndDrag(data);
        EngineLoop.Run(0.5f);

        Assert.Equal(page, Pages.PageIndex);
        // Each page sits at -1920 × its index along the scroll root.
        Assert.Equal(-1920f * page, Pages.ScrollRoot.anchoredPosition.x, 3);
    }

    [Fact]
    public void ShopButtonGoesToTheShopPageAndCloseReturnsToTheCurrentZone()
    {
        Boot();
        GamePrefs.UnlockShop = 2;
        StageDataManager.UnlockToStage(2, 1);
        // The map opens on the current stage's zone, here page 2.
        GamePrefs.SetCurrentStage(2, 1);
        OpenMap();
        Assert.Equal(2, Pages.PageIndex);

        Click(Find<ShopButton>("ShopButton"));
        EngineLoop.Run(0.5f);
        // The shop is page 0. Closing it returns to the current zone's page, not to page 1.
        Assert.Equal(0, Pages.PageIndex);
        Assert.Equal(0f, Pages.ScrollRoot.anchoredPosition.x, 3);

        Click(Find<Button>("CloseShop"));
        EngineLoop.Run(0.5f);
        Assert.Equal(2, Pages.PageIndex);
    }

    [Fact]
    public void StarsBoughtInTheShopLevelThePlayerUpAndPayTheNewLevelsBonus()
    {
        Boot();
        GamePrefs.Gem = 100;
        GamePrefs.Star = 2;
        OpenMap();
        Click(Find<Button>("MiscTab"));
        // Picks child 2 × group + 1 of the misc shop content for the star group.
        Transform starPacks = ShopManager.ShopMisc.transform.Find("ScrollView/Viewport/MiscContent").GetChild(2 * (int)ShopMisc.Group.Star + 1);

        // The first star pack costs 20 gems. The 2 stored stars plus the pack land exactly on the
        // 3 needed for level 2, leaving 0, and the level-2 coin bonus is paid.
        Buy(starPacks.GetChild(0));

        Assert.Equal(80, GamePrefs.Gem);
        Assert.Equal(2, GamePrefs.PlayerLevel);
        Assert.Equal(0, GamePrefs.Star);
        Assert.Equal(SingletonScriptableObject<PlayerLevelConfig>.Instance.GetBonus(2), GamePrefs.Coin);
    }

    [Theory]
    [InlineData(1, 1, 2, "5,100")]
    [InlineData(1, 8, 2, "3,000")]
    [InlineData(2, 1, 3, "8,800")]
    [InlineData(1, 1, 3, "12,000")]
    [InlineData(3, 8, 4, "400")]
    [InlineData(3, 1, 4, "575")]
    public void ZonePriceAddsEachStillLockedStageBeforeItInTheZonesCurrency(int zone, int stage, int lockedZone, string price)
    {
        Boot();
        StageDataManager.UnlockToStage(zone, stage);

        OpenMap();

        Assert.Equal(price, ZoneUnlockButton(lockedZone).Text.text);
    }

    [Theory]
    [InlineData(1, 1, 2, 1, 2)]
    [InlineData(1, 8, 8, -1, -1)]
    [InlineData(2, 7, 8, 2, 8)]
    public void AWinOpensOnlyTheNextStageOfItsZoneAndMarksItNew(int zone, int stage, int maxStage, int newZone, int newStage)
    {
        Boot();
        StageDataManager.UnlockToStage(zone, stage);
        GamePrefs.SetCurrentStage(zone, stage);
        int before = StageDataManager.TotalStageUnlocked();

        StageDataManager.UnlockNextStage();

        // The total open count rises by one only when a new stage opens. A win on 1-8 opens
        // nothing, because zone 2 must be bought.
        Assert.Equal(before + (newZone > 0 ? 1 : 0), StageDataManager.TotalStageUnlocked());
        Assert.Equal(maxStage, StageDataManager.MaxStage);
        Assert.Equal(newZone, GamePrefs.NewUnlockZone);
        Assert.Equal(newStage, GamePrefs.NewUnlockStage);
        // A win never opens a new zone, so the open zone count stays at the winning zone.
        Assert.Equal(zone, StageDataManager.NumZoneUnlocked());
    }

    [Theory]
    [InlineData(StarFlag.Star1, StarFlag.Star3, 5, 2)]
    [InlineData(StarFlag.Star2, StarFlag.Star2, 2, 1)]
    [InlineData(StarFlag.Star1 | StarFlag.Star2, StarFlag.Star3, 7, 3)]
    public void StarsOfAStageAddUpAsFlagsAndCount(StarFlag first, StarFlag second, int flags, int count)
    {
        Boot();

        StageDataManager.SetStar(1, 1, first);
        StageDataManager.SetStar(1, 1, second);

        Assert.Equal(flags, StageDataManager.GetStageData(1, 1).Star);
        Assert.Equal(count, StageDataManager.GetStageData(1, 1).StarCount);
    }

    [Theory]
    [InlineData(0, 2, 1, 2)]
    [InlineData(0, 3, 2, 0)]
    [InlineData(2, 6, 3, 0)]
    [InlineData(1, 10, 3, 3)]
    [InlineData(0, 105, 10, 5)]
    public void StarsRaiseTheLevelAtEachThresholdAndKeepTheRest(int stored, int added, int level, int left)
    {
        Boot();
        GamePrefs.Star = stored;

        PCInfo.AddStar(added);

        Assert.Equal(level, GamePrefs.PlayerLevel);
        Assert.Equal(left, GamePrefs.Star);
    }

    [Fact]
    public void UnlockZoneFlashDrivesTheFlashOfItsImagesAlongItsCurve()
    {
        Boot();
        var go = new GameObject("UnlockZone");
        // The object stays inactive until its private fields are set, so the component starts up
        // with its duration, curve and images in place.
        go.SetActive(false);
        UnlockZoneFlash flash = go.AddComponent<UnlockZoneFlash>();
        Image image = Add<Image>(go, "Zone");
        image.material = new Material();
        var curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        SetFields(flash, "_duration", 1f, "_curve", curve, "_images", new[] { image });
        go.SetActive(true);

        flash.PlayFlash();
        // The curve goes 0 → 1 → 0 over one second. At 0.5 s the shader flash amount is at its
        // peak; 0.6 s later it is back at 0.
        EngineLoop.Run(0.5f);
        Assert.Equal(1f, image.material.GetFloat(Shader.PropertyToID("_FlashAmount")), 1);
        EngineLoop.Run(0.6f);

        Assert.Equal(0f, image.material.GetFloat(Shader.PropertyToID("_FlashAmount")), 2);
    }

    [Fact]
    public void BuyingAZoneOpensThePagesOfTheZonesItOpensAndRepricesTheLockedOnes()
    {
        Boot();
        StageDataManager.UnlockToStage(1, 3);
        GamePrefs.Coin = 10000;
        GamePrefs.Gem = 1000;
        OpenMap();

        // Buying zone 2 opens 2-1, which reprices zone 3 to 8,800. Zone 4, priced in gems, becomes
        // 400 plus 15 locked stages (2-2 to 3-8) × 25 = 775.
        Click(ZoneUnlockButton(2));
        EngineLoop.Run(2f);
        Assert.Equal("8,800", ZoneUnlockButton(3).Text.text);
        Assert.Equal("775", ZoneUnlockButton(4).Text.text);
        // Paying 775 of 1,000 gems for zone 4 also opens zone 3. Zone 3 loses its lock overlay and
        // unlock button, and its hill turns white.
        Click(ZoneUnlockButton(4));
        EngineLoop.Run(2f);

        Assert.Equal(225, GamePrefs.Gem);
        Assert.Null(ZoneUnlockButton(3));
        Assert.Null(Page(3).Find("LockZone(Clone)"));
        Assert.Equal(Color.white, Page(3).Find("Layer/Hill").GetComponent<Image>().color);
    }

    [Fact]
    public void ACoinPackBoughtInTheShopFliesToTheMenusCoinBarAndItsPriceLeavesTheGemBar()
    {
        Boot();
        GamePrefs.Gem = 30;
        OpenMap();
        Click(Find<Button>("MiscTab"));
        Transform coinPacks = ShopManager.ShopMisc.transform.Find("ScrollView/Viewport/MiscContent").GetChild(2 * (int)ShopMisc.Group.Coin + 1);
        Text coinBar = Find<Transform>("CoinBarRoot").GetComponentInChildren<Text>();
        Assert.Equal("0", coinBar.text);

        // The coin bar is read again after the pack's coins have had time to reach it.
        Buy(coinPacks.GetChild(0));
        EngineLoop.Run(2f);

        Assert.NotEqual(0, GamePrefs.Coin);
        Assert.Equal(GamePrefs.Coin.ToString(), coinBar.text);
        Assert.Equal(GamePrefs.Gem.ToString(), Find<Transform>("GemBarRoot").GetComponentInChildren<Text>().text);
    }
}
