/*
 * Tests menu UI components mostly in isolation. Each test calls Boot, builds a small GameObject
 * hierarchy by hand, and sets private serialized fields with SetField or SetFields. It then
 * advances frames or simulated time through EngineLoop and checks visual state. Objects are
 * usually built inactive and activated only after their fields are set, so activation finds a
 * complete hierarchy. The map and shop tests instead open the menu with OpenMap and read
 * Selection's page index and scroll root.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UITests : MenuScene
{
    /// <summary>
    /// Builds a drag event that carries only a movement delta.
    /// </summary>
    private static PointerEventData Pointer(float x, float y)
    {
        return new PointerEventData(EventSystem.current) { delta = new Vector2(x, y) };
    }

    /// <summary>
    /// A bar 400 wide whose sprite is 100 px with borders of 20 and 30 (sliced down to 50).
    /// </summary>
    private static ProgressBar Bar()
    {
        var canvas = new GameObject("Canvas");
        // The canvas stays inactive until _bar, _progress and _end are wired, so the bar wakes up
        // with all its parts.
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        ProgressBar bar = Add<ProgressBar>(canvas, "ProgressBar");
        Image image = Add<Image>(bar.gameObject, "Bar");
        image.sprite = new Sprite { border = new Vector4(20f, 0f, 30f, 0f) };
        image.type = Image.Type.Sliced;
        image.rectTransform.sizeDelta = new Vector2(400f, 40f);
        SetFields(bar, "_bar", image, "_progress", Add<Text>(bar.gameObject, "Progress"), "_end", Add<RectTransform>(bar.gameObject, "End"));
        canvas.SetActive(true);
        return bar;
    }

    [Fact]
    public void ProgressBarEasesToItsTargetCompletesOnceAndTheNextLevelStartsFromTheRest()
    {
        Boot();
        SetMenuPrefabs();
        ProgressBar bar = Bar();
        int completed = 0;
        bar.OnComplete = () => completed++;
        bar.ChangeSoundId = SoundID.MissionChange;
        bar.FinishSoundId = SoundID.MissionFinish;
        // Construct(total, current) shows "current/total", so 10 and 8 give "8/10".
        bar.Construct(10, 8);
        Assert.Equal("8/10", bar.transform.Find("Progress").GetComponent<Text>().text);

        // Setting a count of 13 past the total of 10 plays the change sound at once. The ease has
        // not finished after 10 frames, but by 130 frames the bar reads Completed, OnComplete has
        // fired exactly once, the finish sound has played and the finish effect has spawned.
        bar.NextCount = 13;
        Assert.Equal(SoundID.MissionChange, Singleton<SoundManager>.Instance.LastSound);
        for (int i = 0; i < 10; i++)
        {
            EngineLoop.Frame();
            bar.OnUpdate();
        }
        Assert.False(bar.IsFinished);
        for (int i = 0; i < 120; i++)
        {
            EngineLoop.Frame();
            bar.OnUpdate();
        }

        Assert.Equal("Completed", bar.transform.Find("Progress").GetComponent<Text>().text);
        Assert.Equal(1, completed);
        Assert.Equal(SoundID.MissionFinish, Singleton<SoundManager>.Instance.LastSound);
        Assert.NotNull(GameObject.Find("_finishProgress(Clone)"));
        // The next level starts with the 3 left over from 13 - 10, out of 20. IsFinished still
        // reads true after this Construct.
        bar.Construct(20, 13 - 10);
        Assert.Equal("3/20", bar.transform.Find("Progress").GetComponent<Text>().text);
        Assert.True(bar.IsFinished);
    }

    [Theory]
    [InlineData(5, Image.Type.Sliced, 200f, 1f)]
    [InlineData(1, Image.Type.Filled, 100f, 0.4f)]
    [InlineData(0, Image.Type.Filled, 100f, 0f)]
    public void ProgressBarStretchesItsSlicedSpriteOrFillsItWhenNarrowerThanTheBorders(int count, Image.Type type, float width, float fill)
    {
        Boot();
        ProgressBar bar = Bar();

        // The bar is 400 wide and the sprite is 100. With 5 of 10 the target width is 200, which
        // stays Sliced at fill 1. With 1 of 10 the width would be 40, under the 50 of the borders,
        // so the bar turns Filled at the sprite's 100 width with fill 40/100 = 0.4. With 0 the
        // fill is 0.
        bar.Construct(10, count);

        Image image = bar.transform.Find("Bar").GetComponent<Image>();
        Assert.Equal(type, image.type);
        Assert.Equal(width, image.rectTransform.sizeDelta.x, 3);
        Assert.Equal(fill, image.fillAmount, 3);
    }

    [Fact]
    public void ClockTicksOnceASecondTurningItsHandAndHidingRestartsItsCycle()
    {
        Boot();
        var go = new GameObject("Clock");
        // The clock is built inactive so _hand is set before it starts its cycle.
        go.SetActive(false);
        UIClock clock = go.AddComponent<UIClock>();
        Transform hand = Add<RectTransform>(go, "Hand");
        SetField(clock, "_hand", hand);
        go.SetActive(true);
        int ticks = 0;
        clock.OnTick += () => ticks++;

        // The first tick comes between 0.4 and 0.6 seconds, and the next comes a second later,
        // giving exactly 2 ticks by 2.2 seconds.
        EngineLoop.Run(0.4f);
        Assert.Equal(0, ticks);
        EngineLoop.Run(0.2f);
        Assert.Equal(1, ticks);
        EngineLoop.Run(1.6f);
        Assert.Equal(2, ticks);
        Assert.Equal(180f, hand.localRotation.eulerAngles.z, 1);
        // Rotation is turned off so the hand must stay at 180 while ticks go on.
        clock.HandRotateEnabled = false;
        go.SetActive(false);
        EngineLoop.Run(1.2f);
        Assert.Equal(2, ticks);
        // Reactivating restarts the cycle. There is no tick at 0.4 seconds and two ticks by 1.6
        // seconds, just as after the first activation.
        go.SetActive(true);
        EngineLoop.Run(0.4f);
        Assert.Equal(2, ticks);
        EngineLoop.Run(1.2f);

        Assert.Equal(4, ticks);
        Assert.Equal(180f, hand.localRotation.eulerAngles.z, 1);
    }

    [Fact]
    public void GoGoArrowPointsTheWayWithItsLabelReadableAndFadesAwayAfterThreeSeconds()
    {
        Boot();
        var go = new GameObject("GoGo");
        go.SetActive(false);
        GoGoUI gogo = go.AddComponent<GoGoUI>();
        Image label = Add<Image>(go, "GoGo");
        Image arrow = Add<Image>(go, "Arrow");
        SetFields(gogo, "_imgGoGo", label, "_imgArrow", arrow);
        // Activation hides the arrow again at once, so it stays hidden until Play.
        go.SetActive(true);
        Assert.False(go.activeSelf);

        // HDirection.None shows nothing.
        gogo.Play(HDirection.None);
        Assert.False(go.activeSelf);
        gogo.Play(HDirection.Left);
        EngineLoop.Run(0.3f);

        Assert.True(go.activeSelf);
        // Pointing left flips the root's x scale to -1, and the label's own x scale cancels that
        // so the label still reads forward. The arrow's x scale is 0.65 after 0.3 seconds.
        Assert.Equal(-1f, go.transform.localScale.x);
        Assert.Equal(1f, go.transform.localScale.x * label.transform.localScale.x);
        Assert.Equal(0.65f, arrow.transform.localScale.x, 2);
        Assert.Equal(SoundID.GoGo, Singleton<SoundManager>.Instance.LastSound);
        // The arrow is partway faded at 2.8 seconds after Play and inactive by 3.1, with the
        // label's alpha at 0.
        EngineLoop.Run(2.5f);
        Assert.InRange(arrow.color.a, 0.01f, 0.99f);
        EngineLoop.Run(0.3f);
        Assert.False(go.activeSelf);
        Assert.Equal(0f, label.color.a, 2);

        // Played again while it fades, it shows at full alpha for the new run.
        gogo.Play(HDirection.Right);
        EngineLoop.Run(2.5f);
        // The second Play comes 2.5 seconds into the first run, but the arrow is still at full
        // alpha 1 second later.
        gogo.Play(HDirection.Right);
        EngineLoop.Run(1f);
        Assert.Equal(1f, arrow.color.a, 2);
    }

    [Fact]
    public void ASideDragOnAStageButtonScrollsTheMapAndItsReleaseOpensNoStage()
    {
        Boot();
        // Unlocking to stage 2-1 gives the map a second page to drag to.
        StageDataManager.UnlockToStage(2, 1);
        OpenMap();
        StageButton button = StageButtonOf(1, 1);
        PassDragUI drag = button.GetComponent<PassDragUI>();

        // A side drag starting on a stage button moves the map's scroll root, as the asserted
        // positions show.
        drag.OnBeginDrag(Pointer(0f, 0f));
        drag.OnDrag(Pointer(-40f, 0f));
        Assert.Equal(-1920f, Selection.HorizontalScrollSnap.ScrollRoot.anchoredPosition.x, 3);
        drag.OnDrag(Pointer(-20f, 0f));
        drag.OnDrag(Pointer(-1100f, 0f));
        Assert.Equal(-3020f, Selection.HorizontalScrollSnap.ScrollRoot.anchoredPosition.x, 3);
        drag.OnEndDrag(Pointer(0f, 0f));
        // The click after the drag opens no stage: the map rests on page 2 and the active scene is
        // still stage selection.
        Click(button);
        EngineLoop.Run(0.5f);

        Assert.Equal(2, Selection.PageIndex);
        Assert.Equal(TransitionManager.StageSelectionScene, SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(0f, -300f, 0)]
    [InlineData(-1100f, 0f, 1)]
    public void ShopListKeepsUpAndDownDragsAndHandsSideDragsToThePages(float x, float y, int page)
    {
        Boot();
        OpenMap();
        Selection.GoToShop();
        EngineLoop.Run(0.5f);
        ScrollRect list = ShopManager.Instance.ScrollRect;

        list.OnBeginDrag(Pointer(0f, 0f));
        // The same delta is sent twice. A vertical -300 stays with the list and leaves page 0,
        // while a side -1100 moves the pages to page 1.
        list.OnDrag(Pointer(x, y));
        list.OnDrag(Pointer(x, y));
        list.OnEndDrag(Pointer(0f, 0f));
        EngineLoop.Run(0.5f);

        Assert.Equal(page, Selection.PageIndex);
    }

    [Theory]
    [InlineData(-300f, 0.5f, 1, -270f)]
    [InlineData(-100f, 0.5f, 0, -90f)]
    [InlineData(-100f, 0.02f, 1, -90f)]
    public void ZoneScrollDampsADragThenSnapsToTheNearestPageOrTheNextOnAFlick(float deltaX, float seconds, int page, float dragged)
    {
        Boot();
        var go = new GameObject("Zones");
        go.SetActive(false);
        ZoneScroll scroll = go.AddComponent<ZoneScroll>();
        RectTransform root = Add<RectTransform>(go, "Root");
        // The root holds three 500-wide pages in a horizontal layout, so page n rests at x =
        // -500n.
        root.sizeDelta = new Vector2(1500f, 300f);
        root.gameObject.AddComponent<HorizontalLayoutGroup>();
        for (int i = 0; i < 3; i++)
            Add<RectTransform>(root.gameObject, "Page" + i).sizeDelta = new Vector2(500f, 300f);
        SetField(scroll, "_scrollRoot", root);
        go.SetActive(true);
        var finished = new List<int>();
        scroll.OnScrollFinishCallback += finished.Add;
        // One frame passes before dragging so the scroll and the layout have had their first
        // update.
        EngineLoop.Frame();

        scroll.OnBeginDrag(Pointer(0f, 0f));
        EngineLoop.Run(seconds);
        scroll.OnDrag(Pointer(deltaX, 0f));
        // Drags are damped to 0.9 of the delta: -300 moves -270 and -100 moves -90.
        Assert.Equal(dragged, root.anchoredPosition.x, 3);
        scroll.OnEndDrag(Pointer(0f, 0f));
        EngineLoop.Run(0.3f);

        // A slow drag snaps to the nearest page, so -270 goes to page 1 and -90 back to page 0.
        // The -90 done within 0.02 seconds counts as a flick and goes on to page 1. In every case
        // the finish callback fires once, with that page.
        Assert.Equal(-500f * page, root.anchoredPosition.x, 3);
        Assert.Equal(new[] { page }, finished);
    }

    [Fact]
    public void TouchPanelPassesTapsOnOnlyWhileEnabled()
    {
        Boot();
        TouchPanel panel = new GameObject("TouchPanel").AddComponent<TouchPanel>();
        int taps = 0;
        panel.OnClick += () => taps++;

        panel.OnPointerClick(Pointer(0f, 0f));
        panel.Enabled = false;
        // A tap while disabled is dropped, so only the first of the two counts.
        panel.OnPointerClick(Pointer(0f, 0f));

        Assert.Equal(1, taps);
    }

    [Theory]
    [InlineData(RectTransformScaler.Mode.FitHeight, 2f)]
    [InlineData(RectTransformScaler.Mode.FitWidth, 4f)]
    [InlineData(RectTransformScaler.Mode.FitWidthAndHeight, 2f)]
    public void RectScalerFitsItsTargetIntoTheScalerRectAtTheEndOfTheFirstFrame(RectTransformScaler.Mode mode, float scale)
    {
        Boot();
        var go = new GameObject("Fit");
        go.SetActive(false);
        RectTransform scaler = Add<RectTransform>(go, "Scaler");
        // The scaler is 400 by 200. The expected scales imply a 100 by 100 target: 200/100 = 2
        // fitting height, 400/100 = 4 fitting width, and the smaller, 2, when fitting both.
        scaler.sizeDelta = new Vector2(400f, 200f);
        scaler.position = new Vector3(3f, 4f, 0f);
        RectTransform target = Add<RectTransform>(go, "Target");
        SetFields(go.AddComponent<RectTransformScaler>(), "_scaler", scaler, "_target", target, "_mode", mode);

        go.SetActive(true);
        // The scale is still 1 right after activation and changes only once a frame has run.
        Assert.Equal(1f, target.localScale.x);
        EngineLoop.Frame();

        Assert.Equal(scale, target.localScale.x, 3);
        Assert.Equal(scale, target.localScale.y, 3);
        // Besides scaling, the target is moved onto the scaler's position.
        Assert.Equal(scaler.position, target.position);
    }

    [Fact]
    public void ShowHideTransitionPlaysOneTweenForwardToShowAndBackToHide()
    {
        Boot();
        Transform panel = new GameObject("Panel").transform;
        var transition = new ShowHideTransition();
        // One tween moves the panel to x 10 over 1 second. Show runs it forward and Hide runs the
        // same tween back toward 0.
        transition.Construct(panel.DOMoveX(10f, 1f));

        transition.Show();
        EngineLoop.Run(0.5f);
        Assert.True(transition.Transitioning);
        // A second Show mid-run doesn't restart the tween: after 0.5 + 0.6 seconds it has reached
        // 10 and stopped transitioning.
        transition.Show();
        EngineLoop.Run(0.6f);
        Assert.Equal(10f, panel.position.x, 3);
        Assert.False(transition.Transitioning);
        transition.Hide();
        EngineLoop.Run(1.1f);

        Assert.Equal(0f, panel.position.x, 3);
        Assert.False(transition.Showing);
        var shown = new ShowHideTransition();
        // Constructing with true starts in the shown state, with the panel already at the tween's
        // end, x 5.
        shown.Construct(panel.DOMoveX(5f, 2f), true);
        Assert.Equal(5f, panel.position.x, 3);
    }

    [Fact]
    public void FloatingSpriteRisesFadesAndGoesBackToItsPoolForTheNextOne()
    {
        Boot();
        GameObject prefab = EngineLoop.CreatePrefab("FloatSprite");
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<FloatSprite>();
        // Routes FloatSprite.Create through this prefab via the factory's private field.
        SetField(Factory, "_floatSprite", prefab);
        var sprite = new Sprite();

        FloatSprite.Create(sprite, new Vector3(1f, 2f, 0f));
        FloatSprite first = Object.FindObjectOfType<FloatSprite>();
        SpriteRenderer renderer = first.GetComponent<SpriteRenderer>();
        Assert.Same(sprite, renderer.sprite);
        EngineLoop.Run(0.6f);
        // By 0.6 seconds the sprite has risen from y 2 to between 2.5 and 3 at scale 1, and by 1.3
        // seconds it is inactive.
        Assert.InRange(first.transform.position.y, 2.5f, 3f);
        Assert.Equal(1f, first.transform.localScale.x, 3);
        EngineLoop.Run(0.7f);
        Assert.False(first.gameObject.activeSelf);
        // The next Create reuses the same pooled object, so only one FloatSprite exists.
        FloatSprite.Create(sprite, Vector3.zero);

        Assert.True(first.gameObject.activeSelf);
        Assert.Single(Object.FindObjectsOfType<FloatSprite>());
        // Clearing the pool at the end keeps this object from leaking into later tests.
        FloatSprite.ClearPool();
    }

    [Fact]
    public void ItemSpreadTestThrowsARandomNumberOfCoinsInItsRangeFromWhereItStands()
    {
        Boot();
        // The config's non-public OnValidate is called by reflection on its instance during stage
        // setup.
        StageScene.Play(areas => typeof(ItemConfig).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(SingletonScriptableObject<ItemConfig>.Instance, null));
        TestItemSpread test = new GameObject("TestItemSpread").AddComponent<TestItemSpread>();
        test.transform.position = new Vector3(3f, 1f, 0f);
        test.min = 2;
        test.max = 4;
        var counts = new HashSet<int>();

        // Each of the 12 runs must spawn 2 to 4 active coins of value 1 at the test's position.
        // Returning them after each run keeps the next count to that run's coins only.
        for (int i = 0; i < 12; i++)
        {
            test.Test();
            ItemObject[] coins = Object.FindObjectsOfType<ItemObject>().Where(c => c.gameObject.activeInHierarchy).ToArray();
            counts.Add(coins.Length);
            Assert.All(coins, c => Assert.Equal(new Vector3(3f, 1f, 0f), c.transform.position));
            Assert.All(coins, c => Assert.Equal(1, c.Value));
            foreach (ItemObject coin in coins)
                ItemManager.ReturnItem(coin);
        }

        Assert.Subset(new HashSet<int> { 2, 3, 4 }, counts);
        // At least one run must throw 4 coins, so the max of 4 is inclusive.
        Assert.Contains(4, counts);
    }
}
