/*
 * Plays stage scenes end to end. StageScene registers and loads a stage, or Play builds one whose
 * areas a callback furnishes, while Press, Release and Tap feed control buttons and EngineLoop
 * advances time. Private fields are read and set through Get and SetField. HUD popups are found by
 * name prefix among active children, so assertions depend on object names. Each EngineLoop.Run
 * length is chosen so the flow being checked has finished, or is still mid-way, when the
 * assertions run.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Monetization;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// Returns whichever Soldier the scene finds first. Tests that use it have only one soldier
    /// left alive.
    /// </summary>
    private static Soldier Enemy()
    {
        return UnityEngine.Object.FindObjectOfType<Soldier>();
    }

    /// <summary>
    /// Deals damage equal to the entity's current Hp in a single call, so it dies at once.
    /// </summary>
    private static void Kill(Entity entity)
    {
        entity.OnDamaged(MainGame.MainPlayer, entity.Hp, 0, HDirection.Right);
    }

    /// <summary>
    /// Reparents the body with its world position kept and wires it as the area's checkpoint. It is
    /// activated only after that wiring.
    /// </summary>
    private static void AddCheckpoint(Area area, float x)
    {
        GameObject go = StageScene.Body("Checkpoint", "Default", new Vector2(1, 3), new Vector3(x, 0, 0), typeof(Animator));
        go.transform.SetParent(area.transform, true);
        Checkpoint checkpoint = go.AddComponent<Checkpoint>();
        SetField(area, "_checkpoint", checkpoint);
        go.SetActive(true);
    }

    private static void AddStar(StarFlag flag, float x)
    {
        // Stars sit half a unit above the ground. The flag is set before activation so it is in
        // place when the star starts.
        GameObject star = StageScene.Body("Star", "Default", new Vector2(0.5f, 0.5f), new Vector3(x, 0.5f, 0), typeof(Star));
        SetField(star.GetComponent<Star>(), "_flag", flag);
        star.SetActive(true);
    }

    /// <summary>
    /// Returns the first active child whose name starts with the prefix. An empty prefix matches
    /// any name, so it returns the first active child.
    /// </summary>
    private static Transform Child(Transform parent, string prefix)
    {
        for (int i = 0; i < parent.childCount; i++)
            if (parent.GetChild(i).name.StartsWith(prefix) && parent.GetChild(i).gameObject.activeSelf)
                return parent.GetChild(i);
        return null;
    }

    private static string Highlight()
    {
        // Returns null when no highlight is active, otherwise the name of the highlight's first
        // active child. The trigger test compares that name with "Fight" or "SecretArea".
        Transform highlight = Child(MainGameUI.Instance.transform, "highlight");
        return highlight == null ? null : Child(highlight, "").name;
    }

    private static GameObject HudChild(string prefix)
    {
        Transform child = Child(Get<Transform>(MainGameUI.Instance, "_popupRoot"), prefix);
        return child == null ? null : child.gameObject;
    }

    [Fact]
    public void StageStartSpawnsTheHeroAtTheSpawnerLandsHimAndPlacesTheCameraAThirdIn()
    {
        Boot();
        StageScene.Register();
        SceneManager.LoadScene(StageScene.Name);
        // After one frame the hero is placed two units above the spawner.
        EngineLoop.Frame();

        Player player = MainGame.MainPlayer;
        Assert.Equal(new Vector3(0, 2, 0), player.transform.position);

        EngineLoop.Run(1);

        Assert.True(UnityEngine.Object.FindObjectOfType<PlayerSpawner>() == null);
        Camera camera = Camera.main;

        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.Equal(0, player.transform.position.y, 2);
        // The camera centre sits at width / 6. Its left edge is then at -width / 3, which puts the
        // hero at x = 0 one third of the way in.
        Assert.Equal(CameraHelper.GetWidth(camera) / 6, camera.transform.position.x, 2);
        Assert.Equal(0, UnityEngine.Object.FindObjectOfType<Stage>().CurrentAreaIndex);
        Assert.Equal(player.TotalHp, player.Hp);
    }

    [Fact]
    public void TheTruckDrivesInDropsTheHeroAndLeavesThenControlReturns()
    {
        Boot();
        // Passing false keeps the truck deployment that other tests skip.
        StageScene.Register(null, false);
        SceneManager.LoadScene(StageScene.Name);
        EngineLoop.Run(0.5f);
        Player player = MainGame.MainPlayer;
        GameObject truck = GameObject.Find("PlayerTruck(Clone)");
        UITransitionConfig config = UITransitionConfig.Instance;

        Assert.True(MainGame.IsDeploying);
        Assert.False(player.GetComponentInChildren<Renderer>().enabled);
        Assert.True(truck.transform.position.x < player.transform.position.x);
        // The hero ignores input while deploying. Holding Right here leaves him at x = 0, though
        // the button stays held.
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(0.3f);
        Assert.Equal(0, player.transform.position.x, 2);

        // The runs so far add up to PlayerDeployDelay + 0.1 s, just past the moment the hero
        // becomes visible.
        EngineLoop.Run(config.PlayerDeployDelay - 0.7f);
        Assert.True(player.GetComponentInChildren<Renderer>().enabled);

        // This ends 1.6 s past PlayerActiveDelay. The truck is gone, and the Right button still
        // held walks the hero on.
        EngineLoop.Run(config.PlayerActiveDelay - config.PlayerDeployDelay + 1.5f);
        Assert.False(MainGame.IsDeploying);
        Assert.True(truck == null);
        Assert.True(player.transform.position.x > 1);
    }

    [Fact]
    public void WalkingIntoTheLastAreaWinsSavesTheStarsPaysTheBonusSweepsTheCoinsAndUnlocksTheNextStage()
    {
        Boot();
        Player player = StageScene.Play(areas =>
        {
            AddStar(StarFlag.Star2, 4);
            // The coin spawner at x = 16 lies beyond where the hero walks. The final coin total
            // still includes it, so the win collects it.
            GameObject coin = StageScene.Body("CoinSpawner", "Default", Vector2.one, new Vector3(16, 3, 0), typeof(SpriteRenderer), typeof(ItemSpawner));
            coin.SetActive(true);
        });
        ItemObject coinItem = UnityEngine.Object.FindObjectOfType<ItemObject>();
        bool won = false;
        Messenger.AddListener(EventID.WinGame, () => won = true);

        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(3);
        StageScene.Release(ControlButtonType.Right);

        Assert.Equal(StarFlag.Star2, Star.CollectedStarFlag);
        Assert.Equal((int)StarFlag.Star2, GamePrefs.GetStar(1, 1));
        Assert.True(StageDataManager.GetStageData(1, 2).IsUnlocked);
        // The newly collected star gives one exp.
        Assert.Equal(1, PCInfo.Exp);
        Assert.True(player.transform.position.x > 10);

        EngineLoop.Run(6);

        Assert.True(won);
        // The hero ends at full Hp, so the Hp bonus is 100 × BonusPerHPPercent; the swept coin's
        // value is added to it.
        Assert.Equal(100 * Configs.BonusPerHPPercent + coinItem.Value, GamePrefs.Coin);
        Assert.NotNull(HudChild("winTruckUI"));
        Assert.Equal(GamePrefs.Coin, Get<int>(MainGameUI.Instance.CoinBar, "_value"));
    }

    [Fact]
    public void LosingAllHpRunsTheLoseFlowInSlowMotionThenShowsTheLoseScreen()
    {
        Boot();
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(5).gameObject));
        bool lost = false;
        Messenger.AddListener(EventID.LoseGame, () => lost = true);

        // Damage equal to the full Hp kills the hero. Slow motion and the hidden pause button
        // apply at once, before any frame runs.
        player.OnDamaged(Enemy(), player.Hp, 1, HDirection.Left);

        Assert.Equal("PlayerDie", StageScene.State(player));
        Assert.Equal(UITransitionConfig.Instance.EndGameSlowMotionTimeScale, Time.timeScale);
        Assert.False(Get<Button>(MainGameUI.Instance, "_btnPause").gameObject.activeSelf);

        EngineLoop.Run(3);

        Assert.True(lost);
        // After the lose flow, the time scale is back to 1 and the die count is 1.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, MainGame.DieCount);
        Assert.NotNull(HudChild("loseTruckUI"));
        Assert.NotNull(HudChild("coverBG"));
    }

    /// <summary>
    /// Kills the hero and waits for the lose screen. It returns null if that screen has not
    /// appeared.
    /// </summary>
    private static LoseTruckUI Lose(Player player)
    {
        player.OnDamaged(Enemy(), player.Hp, 1, HDirection.Left);
        EngineLoop.Run(3);
        return UnityEngine.Object.FindObjectOfType<LoseTruckUI>();
    }

    [Fact]
    public void TheLoseScreenRevivesTheHeroOnAWatchedAdAndHomeThenLeavesForTheMap()
    {
        Boot();
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(3).gameObject));
        LoseTruckUI screen = Lose(player);
        AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ShowResult.Finished);

        // A rewarded video ready as Finished revives the hero with full Hp, control and the pause
        // button. It also damages the enemy and removes the cover.
        Get<Button>(screen, "_btnRevive").onClick.Invoke();
        EngineLoop.Run(0.5f);

        Assert.True(MainGame.ReviveAds);
        Assert.True(screen == null);
        Assert.Equal(player.TotalHp, player.Hp);
        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.True(player.IsGround);
        Assert.True(player.ControlEnabled);
        Assert.True(Enemy().LostHp > 0);
        Assert.True(HudChild("coverBG") == null);
        Assert.True(Get<Button>(MainGameUI.Instance, "_btnPause").gameObject.activeSelf);
        Assert.True(Get<GameObject>(MainGameUI.Instance, "_controlButtonPlayer").activeSelf);
        // Right after a revive the hero ignores damage, so 10 damage leaves him at full Hp.
        player.OnDamaged(Enemy(), 10, 0, HDirection.Left);
        Assert.Equal(player.TotalHp, player.Hp);

        // The second death is only possible once the immortal time has passed. Otherwise the
        // lethal hit would be ignored.
        EngineLoop.Run(player.Config.ReviveImmortalTime);
        Get<Button>(Lose(player), "_btnHome").onClick.Invoke();
        EngineLoop.Frame();

        Assert.Equal(TransitionManager.StageSelectionScene, SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(null)]
    [InlineData(ShowResult.Skipped)]
    public void TheLoseScreenStaysWithAMessageWhenTheAdIsNotReadyOrSkipped(ShowResult? ad)
    {
        Boot();
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(3).gameObject));
        LoseTruckUI screen = Lose(player);
        // A null row leaves no ad ready, so the message is "ads not ready". A skipped video gives
        // "video canceled". Either way the hero stays dead and the screen stays.
        if (ad.HasValue)
            AdsStandIn.MakeReady(Configs.UnityRewardedVideoID, ad.Value);

        Get<Button>(screen, "_btnRevive").onClick.Invoke();
        EngineLoop.Run(0.5f);

        Assert.True(player.Died);
        Assert.False(screen == null);
        Assert.Equal(ad.HasValue ? Configs.TextVideoCanceled : Configs.TextAdsNotReady,
            Get<Text>(UnityEngine.Object.FindObjectOfType<MessagePopup>(), "_txtMessage").text);
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void TheWinScreenShowsTheBonusBringsWhatWasPaidToTheCoinBarAndContinuesToTheMap(int stars, bool doubleCoin)
    {
        Boot();
        GamePrefs.DoubleCoin = doubleCoin;
        StageScene.Play(areas =>
        {
            for (int i = 0; i < stars; i++)
                AddStar((StarFlag)(1 << i), 2 + i);
        });
        int levelUpBonus = stars == 3 ? SingletonScriptableObject<PlayerLevelConfig>.Instance.GetBonus(2) : 0;

        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(3);
        StageScene.Release(ControlButtonType.Right);
        EngineLoop.Run(8);
        WinTruckUI screen = UnityEngine.Object.FindObjectOfType<WinTruckUI>();

        Assert.Equal("+" + 100 * Configs.BonusPerHPPercent, Get<Text>(screen, "_txtHpBonus").text);
        Assert.Equal(stars == 3, Get<GameObject>(screen, "_levelUpBonus").activeSelf);
        Assert.Equal(doubleCoin, Get<GameObject>(screen, "_doubleCoin").activeSelf);
        // Hp bonus plus any level-up bonus is doubled when DoubleCoin is on. The coin bar's stored
        // value matches the total.
        Assert.Equal((100 * Configs.BonusPerHPPercent + levelUpBonus) * (doubleCoin ? 2 : 1), GamePrefs.Coin);
        Assert.Equal(GamePrefs.Coin.ToString(), Get<Text>(screen, "_txtCoin").text);
        Assert.Equal(GamePrefs.Coin, Get<int>(MainGameUI.Instance.CoinBar, "_value"));

        Get<Button>(screen, "_btnContinue").onClick.Invoke();
        EngineLoop.Frame();

        Assert.Equal(TransitionManager.StageSelectionScene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ACheckpointSavesTheHeroAndTheStageResumesThereWithoutTheTruck()
    {
        Boot();
        // The same furnish runs again on reload, so the restarted stage is built with the same
        // objects.
        Action<Area[]> furnish = areas =>
        {
            StageScene.AddWave(areas[0], StageScene.Enemy(-5).gameObject);
            StageScene.AddWave(areas[1], StageScene.Enemy(25).gameObject);
            AddCheckpoint(areas[1], 13);
            AddStar(StarFlag.Star1, 4);
        };
        Player player = StageScene.Play(furnish);
        Kill(Enemy());
        // 30 damage before reaching the checkpoint is what the save keeps: Hp 70 on resume.
        player.OnDamaged(Enemy(), 30, 0, HDirection.Left);

        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(4);
        StageScene.Release(ControlButtonType.Right);

        CheckpointData saved = StageDataManager.GetCurrentCheckpoint(1, 1);
        Assert.Equal(2, saved.CheckpointIndex);
        Assert.Equal((int)StarFlag.Star1, saved.CheckpointStar);

        // These 50 damage come after the save, so the resumed run ignores them.
        player.OnDamaged(Enemy(), 50, 0, HDirection.Left);
        SceneManager.LoadScene(StageScene.Name);
        StageScene.Register(furnish, false);
        EngineLoop.Run(1);
        player = MainGame.MainPlayer;

        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<Stage>().CurrentAreaIndex);
        // The run resumes in area 1 at the checkpoint x plus the configured offset, with no truck
        // deployment.
        Assert.Equal(13 + Configs.PlayerCheckpointOffsetX, player.transform.position.x, 2);
        Assert.Equal(70, player.Hp);
        Assert.Equal(StarFlag.Star1, Star.CollectedStarFlag);
        Assert.False(MainGame.IsDeploying);
        // Only area 1's soldier remains, and the star collected before the save is not placed
        // again.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Soldier>());
        Assert.True(UnityEngine.Object.FindObjectOfType<Star>() == null);
    }

    [Fact]
    public void ClearingAnAreaPointsTheGoGoArrowOnAndTheNextAreaStartsWhenTheHeroWalksIn()
    {
        Boot();
        StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(5).gameObject));
        GoGoUI gogo = Get<GoGoUI>(MainGameUI.Instance, "_gogoUI");
        Stage stage = UnityEngine.Object.FindObjectOfType<Stage>();
        Area started = null;
        Messenger.AddListener<Area>(EventID.AreaStarted, area => started = area);

        Assert.False(gogo.gameObject.activeSelf);

        // Clearing area 0's only enemy shows the go-go arrow pointing right. The current area
        // stays 0 until the hero walks on.
        Kill(Enemy());
        EngineLoop.Frame();

        Assert.True(gogo.gameObject.activeSelf);
        Assert.Equal(1, gogo.transform.localScale.x);
        Assert.Equal(0, stage.CurrentAreaIndex);

        // The arrow hides again within 3.5 s.
        EngineLoop.Run(3.5f);
        Assert.False(gogo.gameObject.activeSelf);

        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(3);

        Assert.Equal(1, stage.CurrentAreaIndex);
        // The area index moves to 1 only once the hero walks in, and AreaStarted carries that same
        // area.
        Assert.Same(stage.CurrentArea, started);
    }

    [Theory]
    [InlineData(TriggerType.Fight, "Fight", true)]
    [InlineData(TriggerType.SecretArea, "SecretArea", true)]
    [InlineData(TriggerType.DisableControl, null, false)]
    public void AScriptedTriggerActsOnceAsTheHeroWalksInAndDisablingControlKeepsHimWalking(TriggerType type, string highlight, bool control)
    {
        Boot();
        Player player = StageScene.Play(areas =>
        {
            GameObject trigger = StageScene.Body("Trigger", "Default", Vector2.one, new Vector3(2, 0, 0));
            SetField(trigger.AddComponent<PlayerTrigger>(), "_triggerType", type);
            // The trigger box is centred one unit up and two tall, placed at x = 2 in the hero's
            // walking path.
            SetField(trigger.GetComponent<PlayerTrigger>(), "_box", new Box { Offset = new Vector2(0, 1), Size = new Vector2(1, 2) });
            trigger.SetActive(true);
        });

        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(1);
        StageScene.Release(ControlButtonType.Right);
        EngineLoop.Run(0.2f);

        Assert.Equal(highlight, Highlight());
        // Fight and SecretArea show a highlight named after the type and keep control.
        // DisableControl shows none and turns control off.
        Assert.Equal(control, player.IsControlEnabled());
        Assert.True(UnityEngine.Object.FindObjectOfType<PlayerTrigger>() == null);
        // With control off, the hero keeps walking although Right was released. The trigger
        // destroys itself after firing once.
        Assert.Equal(control ? "PlayerStand" : "PlayerWalk", StageScene.State(player));
    }

    [Fact]
    public void TheGorillaShowsItsHpOnTheBossBarWhichDropsAtOnceOnAHitTheShadowFollowingAndGoesWhenItDies()
    {
        Boot();
        Gorilla gorilla = null;
        StageScene.Play(areas => StageScene.AddWave(areas[0], (gorilla = StageScene.Gorilla(8)).gameObject));
        BossHPBar bar = MainGame.BossHpBar;
        Image fill = Get<Image>(bar, "_bar");
        Image shadow = Get<Image>(bar, "_virtualBar");
        EnemyType died = EnemyType.None;
        Messenger.AddListener<Enemy>(EventID.EnemyDied, enemy => died = enemy.EnemyType);
        EngineLoop.Run(0.5f);

        Assert.Same(gorilla, MainGame.Boss);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(1, fill.fillAmount, 3);

        // Two fifths of total Hp drops the fill to 0.6 at once. The shadow bar is still at 1 and
        // catches up within 2 s.
        gorilla.OnDamaged(MainGame.MainPlayer, gorilla.TotalHp * 2 / 5, 0, HDirection.Right);
        EngineLoop.Frame();

        Assert.Equal(0.6f, fill.fillAmount, 3);
        Assert.Equal(1, shadow.fillAmount, 3);

        EngineLoop.Run(2);
        Assert.Equal(0.6f, shadow.fillAmount, 3);

        Kill(gorilla);
        // Killing the boss hides the bar, clears MainGame.Boss and sends EnemyDied with the
        // gorilla type.
        EngineLoop.Run(3);
        Assert.False(bar.gameObject.activeSelf);
        Assert.Null(MainGame.Boss);
        Assert.Equal(EnemyType.Gorilla, died);
    }

    [Fact]
    public void AnOffScreenTargetEnemyGetsAPointerAtTheScreenEdgeUntilItIsBackInView()
    {
        Boot();
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(9.5f).gameObject));
        EnemyNavigation pointer = Get<EnemyNavigation>(MainGame.Instance, "_enemyNavigation");

        Assert.True(Enemy().IsAppeared);
        Assert.False(pointer.IsShow);

        StageScene.Press(ControlButtonType.Left);
        // Walking left for 1.5 s takes the enemy at x = 9.5 off the right edge. The pointer then
        // sits at the right edge less the padding.
        EngineLoop.Run(1.5f);

        Assert.True(pointer.IsShow);
        Assert.Equal(CameraManager.CameraRight - Configs.NavigationWindowPaddingRight, pointer.transform.position.x, 1);
        float angle = pointer.transform.localRotation.eulerAngles.z;
        // Pointing right gives an angle near 0, which eulerAngles can report either just above 0
        // or just under 360.
        Assert.True(angle < 10 || angle > 350);

        StageScene.Release(ControlButtonType.Left);
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(2);

        Assert.False(pointer.IsShow);
    }

    [Fact]
    public void PauseStopsTheGameUntilResumeAndAButtonHeldMeanwhileThenWalks()
    {
        Boot();
        Player player = StageScene.Play();

        Get<Button>(MainGameUI.Instance, "_btnPause").onClick.Invoke();
        // Right is pressed while paused. At time scale 0 the hero stays at x = 0.
        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(0.5f);

        Assert.True(MainGame.Paused);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, PopupBehaviour.PopupCount);
        Assert.Equal(0, player.transform.position.x, 3);

        Get<Button>(UnityEngine.Object.FindObjectOfType<PausePopup>(), "_btnResume").onClick.Invoke();
        EngineLoop.Run(0.5f);

        Assert.False(MainGame.Paused);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, PopupBehaviour.PopupCount);
        // After resume, the still-held Right button makes the hero walk.
        Assert.Equal("PlayerWalk", StageScene.State(player));
    }

    [Fact]
    public void LeavingTheAppMidStageOpensThePausePopup()
    {
        Boot();
        StageScene.Play();

        // Sends the app-paused signal, which opens the pause popup on the next frame.
        EngineLoop.Pause(true);
        EngineLoop.Frame();

        Assert.True(MainGame.Paused);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PausePopup>());
    }

    [Fact]
    public void AFreshStageOffersTheOwnedBoostersFirstAndThoseSpentActInTheRun()
    {
        Boot();
        GamePrefs.AddTotalBooster(Booster.Shield, 2);
        GamePrefs.AddTotalBooster(Booster.Damage, 1);
        // Without skipping the start flow, the start popup pauses the game before deployment
        // begins.
        StageScene.Register(skipDeploy: false);
        SceneManager.LoadScene(StageScene.Name);
        EngineLoop.Run(1);
        Player player = MainGame.MainPlayer;
        // Reads the damage array by reference. The later check sees a change only if the Damage
        // booster updates this same array.
        int[] hits = Get<int[]>(player, "_groundAttackDamages");
        int lastHit = hits[hits.Length - 1];
        StartGamePopup popup = UnityEngine.Object.FindObjectOfType<StartGamePopup>();
        Button[] boosters = Get<Button[]>(popup, "_btnBoosters");

        Assert.True(MainGame.Paused);
        Assert.False(MainGame.IsDeploying);
        // No Mana booster is owned, so its button is disabled.
        Assert.False(boosters[(int)Booster.Mana].interactable);
        Assert.Equal("2", Get<Text[]>(popup, "_txtBoosterCounts")[(int)Booster.Shield].text);

        boosters[(int)Booster.Shield].onClick.Invoke();
        boosters[(int)Booster.Damage].onClick.Invoke();
        // Play unpauses, starts deployment and spends one of each chosen booster.
        Get<Button>(popup, "_btnPlay").onClick.Invoke();
        EngineLoop.Run(0.5f);

        Assert.False(MainGame.Paused);
        Assert.True(MainGame.IsDeploying);
        Assert.Equal(SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount, player.ShieldCount);
        Assert.True(Get<GameObject>(MainGameUI.Instance, "_shieldBarRoot").activeSelf);
        Assert.True(hits[hits.Length - 1] > lastHit);
        Assert.Equal(1, GamePrefs.GetTotalBooster(Booster.Shield));
        Assert.Equal(0, GamePrefs.GetTotalBooster(Booster.Damage));
    }

    [Fact]
    public void TheHudBarsFollowHpManaAndTheShield()
    {
        Boot();
        GamePrefs.SpecialSkillLevel = 1;
        GameManager.EnableBoosterShield = true;
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(5).gameObject));
        MainGameUI hud = MainGameUI.Instance;
        Image hp = Get<Image>(Get<InfoBar>(hud, "_hpBar"), "_bar");
        Image mana = Get<Image>(Get<InfoBar>(hud, "_manaBar"), "_bar");

        Assert.True(Get<GameObject>(hud, "_shieldBarRoot").activeSelf);
        Assert.Equal(1, hp.fillAmount);

        // The shield takes its full amount and 12 more reaches Hp. The shield bar then hides.
        player.OnDamaged(Enemy(), 12 + SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount, 0, HDirection.Left);
        // The skill tap spends mana, so the mana bar is checked away from full.
        StageScene.Tap(ControlButtonType.Skill);
        EngineLoop.Run(0.5f);

        Assert.False(Get<GameObject>(hud, "_shieldBarRoot").activeSelf);
        Assert.Equal((float)player.Hp / player.TotalHp, hp.fillAmount, 3);
        Assert.Equal((float)player.Mana / player.TotalMana, mana.fillAmount, 3);
    }

    [Fact]
    public void ACoinPickedUpInPlayIsSavedAndCountedOnTheCoinBar()
    {
        Boot();
        // The coin spawner sits at x = 1, in the hero's path, and Right is held long enough to
        // reach it.
        StageScene.Play(areas => StageScene.Body("CoinSpawner", "Default", Vector2.one, new Vector3(1, 0.3f, 0), typeof(SpriteRenderer), typeof(ItemSpawner)).SetActive(true));
        int value = UnityEngine.Object.FindObjectOfType<ItemObject>().Value;

        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(0.5f);

        Assert.Equal(value, GamePrefs.Coin);
        Assert.Equal(value.ToString(), Get<Text>(MainGameUI.Instance.CoinBar, "_text").text);
    }

    [Fact]
    public void HittingAnEnemyShowsItsDamageNumberOverIt()
    {
        Boot();
        GamePrefs.GroundAttackLevel = 1;
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(1.5f).gameObject));

        StageScene.Tap(ControlButtonType.Attack);
        EngineLoop.Run(0.15f);

        FloatTextEffect text = UnityEngine.Object.FindObjectOfType<FloatTextEffect>();
        // The damage number equals the level-1 ground attack damage and appears over the enemy at
        // x = 1.5.
        Assert.Equal(player.GetGroundAttackDamage(1).ToString(), Get<Text>(text, "_text").text);
        Assert.True(text.transform.position.x > 1 && text.transform.position.x < 2);
        Assert.StartsWith("textNormalDamage", text.name);
    }

    [Fact]
    public void AStarCollectedInAnEarlierRunComesBackAsACoinAndOnlyNewStarsGiveExp()
    {
        Boot();
        StageDataManager.SetStar(1, 1, StarFlag.Star1);
        StageScene.Play(areas =>
        {
            // Star1 was collected in an earlier run, so its spot now holds a coin item. Only the
            // Star3 star object remains.
            AddStar(StarFlag.Star1, 3);
            AddStar(StarFlag.Star3, 5);
        });

        Assert.Equal(StarFlag.Star3, UnityEngine.Object.FindObjectOfType<Star>().Flag);
        Assert.Equal(ItemType.Coin, UnityEngine.Object.FindObjectOfType<ItemObject>().ItemType);

        StageScene.Press(ControlButtonType.Right);
        EngineLoop.Run(3);

        Assert.Equal(StarFlag.Star1 | StarFlag.Star3, Star.CollectedStarFlag);
        Assert.Equal((int)(StarFlag.Star1 | StarFlag.Star3), GamePrefs.GetStar(1, 1));
        // Both flags end up saved, but only the new Star3 gives exp.
        Assert.Equal(1, PCInfo.Exp);
    }

    [Fact]
    public void AKnockDownShakesTheCameraDownThenItSettlesBack()
    {
        Boot();
        Player player = StageScene.Play(areas => StageScene.AddWave(areas[0], StageScene.Enemy(5).gameObject));
        float y = Camera.main.transform.position.y;
        float lowest = y;

        // Knockback force one above the hero's weight knocks him down, which shakes the camera.
        player.OnDamaged(Enemy(), 10, PCInfo.Weight + 1, HDirection.Left);
        // Tracks the lowest camera height over 120 frames, because the dip is brief.
        for (int i = 0; i < 120; i++)
        {
            EngineLoop.Frame();
            lowest = Mathf.Min(lowest, Camera.main.transform.position.y);
        }
        EngineLoop.Run(2);

        Assert.True(lowest < y - 0.1f);
        // After 2 s more, the camera is back at its starting height.
        Assert.Equal(y, Camera.main.transform.position.y, 3);
    }
}
