/*
 * Runs one play session of a stage. On awake it resets shared static state and pools, spawns the
 * player, builds the stage from the saved checkpoint area and subscribes to messenger events; a
 * short delay later OnStart plays the stage, may offer boosters, and then runs the truck deploy.
 * Win and death events both pass through the single _isGameFinished guard, then a slow-motion
 * phase and configured delays lead to the end-game broadcasts, with EndGameSave snapshotting
 * player values before rewards are added. Each frame it tracks target enemies for an off-screen
 * arrow, while the static Speed and Paused properties drive Time.timeScale.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MainGame : SceneBehaviour
{
	/// <summary>
	/// Parent given to the item spawner in OnAwake for items it creates.
	/// </summary>
	[SerializeField] Transform _mapTransform;
	/// <summary>
	/// Handed to BulletManager and EffectManager as their static parents in OnAwake.
	/// </summary>
	[SerializeField] Transform _bulletParent;
	[SerializeField] Transform _effectParent;

	/// <summary>
	/// When true, a fresh start skips the truck deploy entirely, so IsDeploying is never set and
	/// the booster damage effect is not played by EnterStartGame.
	/// </summary>
	[SerializeField] bool _skipDeploy = false;

	/// <summary>
	/// Set in OnAwake and cleared in OnDestroy; Active reports whether it is set.
	/// </summary>
	static MainGame _instance;
	Stage _stage;

	/// <summary>
	/// Read from GamePrefs in OnAwake and used as the key for checkpoint, stage data, star saving
	/// and analytics.
	/// </summary>
	int _currentZone = 0;
	int _currentStage = 0;

	/// <summary>
	/// Set by whichever of OnWin or OnLose runs first, so later win or death events are ignored
	/// until OnRevive clears it. It also blocks pausing and navigation updates, and makes collected
	/// coins count into _lastPCMoney too.
	/// </summary>
	bool _isGameFinished = false;

	/// <summary>
	/// One instance is reused by every iteration of LateFixedUpdate instead of a new one per
	/// physics step.
	/// </summary>
	static WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();

	/// <summary>
	/// Reset in OnAwake and incremented once per handled loss.
	/// </summary>
	public static int DieCount = 0;
	public static bool ReviveAds = false;

	/// <summary>
	/// True from the start of the truck deploy until PlayerActiveDelay has elapsed.
	/// </summary>
	public static bool IsDeploying = false;

	/// <summary>
	/// Overlay and tween are built on the first show and then reused by later show and hide calls.
	/// </summary>
	static GameObject _playerSpecialSkillOverlay;
	static Tween _playerSpecialSkillOverlayTween;
	static readonly float PlayerSpecialSkillOverlayDuration = 0.1f;

	/// <summary>
	/// Same lazy pattern as the skill overlay, but drawn on the UI sorting layer.
	/// </summary>
	static GameObject _pauseGameOverlay;
	static Tween _pauseGameOverlayTween;
	static readonly float PauseGameOverlayDuration = 0.1f;

	/// <summary>
	/// Coins collected during this run; reset in OnAwake and added to by OnCollectItem and the
	/// end-game sweep.
	/// </summary>
	public static int CollectedCoin = 0;

	public static MainGame Instance
	{
		get { return _instance; }
	}
	public static bool Active
	{
		get { return _instance != null; }
	}
	/// <summary>
	/// Order matters: statics and pools are reset first, the player must exist before the camera
	/// uses its x, and the stage is built before InitStar and OnStart.
	/// </summary>
	protected override void OnAwake()
	{
		// Assigned before anything else so Instance and Active work for components created during
		// the rest of this method.
		_instance = this;
		Reset();
		FloatSprite.ClearPool();

		IsDeploying = false;

		DieCount = 0;
		ReviveAds = false;

		CollectedCoin = 0;

		ItemManager.InitPool();

		Messenger.AddListener<ItemObject>(EventID.ItemCollected, OnCollectItem, false);

		_stage = FindObjectOfType<Stage>();

		_currentZone = GamePrefs.CurrentZone;
		_currentStage = GamePrefs.CurrentStage;

		PlayerSpawner playerSpawner = FindObjectOfType<PlayerSpawner>();
		MainPlayer = playerSpawner.Spawn();
		// The spawner object is only needed to produce the player and is removed right after.
		Destroy(playerSpawner.gameObject);

		BulletManager.ParentTransform = _bulletParent;
		EffectManager.ParentTransform = _effectParent;

		InitNavigation();

#region Init
		InitTextEffect();

		CheckpointData checkpoint = StageDataManager.GetCurrentCheckpoint(_currentZone, _currentStage);

		if (_stage != null)
		{
			int startArea = 0;
			if(checkpoint != null)
			{
				// Checkpoint indices are one-based while Construct takes an area index; checkpoint
				// 3 starts at area 2.
				startArea = checkpoint.CheckpointIndex - 1;

				Manager.LogEvent(Analytics.EventContinueGame,
					Analytics.ParameterStage, Analytics.GetStageValue(checkpoint.Zone, checkpoint.Stage),
					Analytics.ParameterHp, Analytics.GetRange(checkpoint.HpPercent),
					Analytics.ParameterMana, Analytics.GetRange(checkpoint.ManaPercent));
			}
			else
			{
				Manager.LogEvent(Analytics.EventNewGame,
					Analytics.ParameterStage, Analytics.GetStageValue(_currentZone, _currentStage));
			}

			_stage.Construct(startArea);
		}

		Camera mainCamera = Camera.main;
		float screenWidth = CameraHelper.GetWidth(mainCamera);
		float centerX = MainPlayer.transform.position.x;

		// The camera x becomes centerX + width/6, which puts the player one third in from the left
		// edge; with width 18 and player x 0 the camera sits at 3, its left edge at -6, and the
		// player 6 units, one third, in.
		mainCamera.transform.SetPositionX(centerX - screenWidth / 3 + screenWidth / 2);

		// Reuses an existing SpawnItem on this object rather than adding a second one.
		SpawnItem itemSpawner = gameObject.GetOrAddComponent<SpawnItem>();
		itemSpawner.ItemParent = _mapTransform;

		InitStar();
#endregion

		_isGameFinished = false;
		// OnStart runs 0.02 seconds later, after the rest of this setup and the listeners below
		// are in place.
		gameObject.PlayAction(DelayAction.Create(0.02f), () => { OnStart(); }, true);

		Messenger.AddListener<Stage>(EventID.StageFinished, OnStageFinished, false);
		Messenger.AddListener<Player>(EventID.PlayerDied, OnPlayerDied, false);

		GamePrefs.PreviewSkillLevel = 0;

		// Started once and runs for this object's lifetime, doing the post-physics entity step.
		StartCoroutine(LateFixedUpdate());
	}
	private void Start()
	{
		MissionNotification.Init();
	}
	void OnStart()
	{
		// OnStart plays the stage, starts the camera and music, then hands over to OfferBoosters,
		// which always ends in EnterStartGame.
		Input.multiTouchEnabled = true;
		_stage.Play();

		CameraManager.Instance.OnStart();

		SoundManager.PlayMusic(MusicID.BGM);

		StartCoroutine(OfferBoosters());
	}
	/// <summary>
	/// A stage started afresh first offers the boosters owned; the hero gets those picked before
	/// he enters.
	/// </summary>
	IEnumerator OfferBoosters()
	{
		MainGameUI ui = SimpleSingleton<MainGameUI>.Instance;
		if (StageDataManager.GetCurrentCheckpoint(_currentZone, _currentStage) == null && BoosterHelper.HasBooster)
		{
			ui.CreateStartGamePopup();
			// Polled once per frame; ApplyBoosters runs only after the popup has closed.
			while (ui.HasStartGamePopup())
			{
				yield return null;
			}
			MainPlayer.ApplyBoosters();
		}

		EnterStartGame();
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Speed or Paused may have left the time scale slowed or at zero, so it is restored before
		// the next scene.
		Time.timeScale = 1;
        
		if (SoundManager.Active)
		{
			SoundManager.StopMusic();
		}

		PathHelper.Clear();

		DestroyEffects();

		EffectManager.Destroy();

		DamageData.ClearPool();

		ShakeManager.Clear();
		EntityManager.Clear();
		ItemManager.ClearPools();

		GameManager.ResetBoosters();

		GameManager.MainCanvas = null;

		Scheduler.Clear();

		// Clears MainPlayer, Boss and BossHpBar, which are static and would otherwise still point
		// at this scene's objects.
		ClearStatics();

		_instance = null;
	}
	public Area CurrentArea
	{
		get { return _stage.CurrentArea; }
	}
	void OnStageFinished(Stage stage)
	{
		OnWin();
	}
	void OnPlayerDied(Player player)
	{
		OnLose();
	}
	void OnWin()
	{
		// Only the first end event counts; a stage-finished event after a death, or the reverse,
		// returns here.
		if (_isGameFinished)
			return;

		_isGameFinished = true;

		// Clearing zone 1 stage 1 sets UnlockShop to 1 if it is still 0.
		if(_currentZone == 1 && _currentStage == 1)
		{
			if(GamePrefs.UnlockShop == 0)
			{
				GamePrefs.UnlockShop = 1;
			}
		}

		// Saves first so the LastPC snapshot and new coin totals exist before the end-game flow
		// and UI read them.
		EndGameSave();

		Manager.LogEvent(Analytics.EventWinGame,
			Analytics.ParameterStage, Analytics.GetStageValue(_currentZone, _currentStage),
			Analytics.ParameterStar, StarFlagHelper.Count(Star.CollectedStarFlag));

		OnGameFinished(true);
	}
	void OnLose()
	{
		if (_isGameFinished)
			return;

		_isGameFinished = true;

		DieCount++;

		Manager.LogEvent(Analytics.EventLoseGame,
			Analytics.ParameterStage, Analytics.GetStageValue(_currentZone, _currentStage),
			Analytics.ParameterArea, _stage.CurrentAreaIndex + 1);

		OnGameFinished(false);
	}
	public void OnRevive()
	{
		// Clearing the flag lets later win or death events be handled again; the callback restarts
		// music, broadcasts PlayerRevived and notifies every Entity in the scene.
		_isGameFinished = false;

		MainPlayer.OnRevive(() =>
		{
			SoundManager.PlayMusic(MusicID.BGM);
			
			Messenger.Broadcast(EventID.PlayerRevived);

			Entity[] entities = FindObjectsOfType<Entity>();
			for (int i = 0; i < entities.Length; ++i)
			{
				entities[i].OnPlayerRevived();
			}
		});
	}
	void OnGameFinished(bool isWin)
	{
		// The win and lose delays below are counted from the end of the slow-motion phase; on a
		// win the stage clear text and OnGameEnded use separate delays.
		EntityManager.OnGameFinished(isWin);

		SetShowEnemyNavigation(false);

		UITransitionConfig config = UITransitionConfig.Instance;

		DoSlowMotion(config.EndGameSlowMotionTimeScale, config.EndGameSlowMotionTime, () =>
		{
			if (isWin)
			{
				gameObject.DelayCall(config.WinGameStageClearDelay, ShowStageClear);
				gameObject.DelayCall(config.WinGameDelay, () =>
				{
					OnGameEnded(true);
				});
			}
			else
			{
				gameObject.DelayCall(config.LoseGameDelay, () =>
				{
					OnGameEnded(false);
				});
			}
		});
	}
	/// <summary>
	/// On a win items on screen are held first, and the coin sweep runs after WinGameUIDelay; on a
	/// loss LoseGame is broadcast at once.
	/// </summary>
	void OnGameEnded(bool isWin)
	{
		SoundManager.StopMusic();

		MainPlayer.OnGameEnded();

		if (isWin)
		{
			HoldItemsInScreen();
			gameObject.DelayCall(UITransitionConfig.Instance.WinGameUIDelay, CollectItems);
		}
		else
		{
			Messenger.Broadcast(EventID.LoseGame);
		}
	}
	/// <summary>
	/// Scales the current Speed rather than setting it; with Speed 1 and timeScale 0.3 the game
	/// runs at 0.3 for the duration, then the saved 1 is restored before the callback.
	/// </summary>
	void DoSlowMotion(float timeScale, float duration, Action callback)
	{
		float saveSpeed = MainGame.Speed;

		MainGame.Speed = saveSpeed * timeScale;
		gameObject.DelayCall(duration, () =>
		{
			MainGame.Speed = saveSpeed;
			callback();
		}, true);
	}
	void CheckStar()
	{
		var stars = FindObjectsOfType<Star>();
		var flags = new List<StarFlag>();
		foreach (var star in stars)
		{
			if (flags.Contains(star.Flag))
				continue;
			flags.Add(star.Flag);
		}
	}
	/// <summary>
	/// The first flag argument is always the stage's saved stars; the second comes from the
	/// checkpoint when resuming, or repeats the stage's stars on a fresh start.
	/// </summary>
	void InitStar()
	{
		CheckpointData checkpointData = StageDataManager.GetCurrentCheckpoint(_currentZone, _currentStage);
		StageData stageData = StageDataManager.GetStageData(_currentZone, _currentStage);

		if (checkpointData != null)
		{
			Star.InitStarFlag((StarFlag)stageData.Star, (StarFlag)checkpointData.CheckpointStar);
			
		}
		else
		{
			Star.InitStarFlag((StarFlag)stageData.Star, (StarFlag)stageData.Star);
		}
	}
	void OnCollectItem(ItemObject item)
	{
		// Only coins are counted here; after the game is finished each coin also goes into
		// _lastPCMoney.
		if (item.ItemType == ItemType.Coin)
		{
			CollectedCoin += item.Value;
			if(_isGameFinished)
			{
				_lastPCMoney += item.Value;
			}
		}
	}
	/// <summary>
	/// Both an active pause and a finished game block a new pause.
	/// </summary>
	public bool CanPause()
	{
		return !Paused && !_isGameFinished;
	}
	void Update()
	{
		// Navigation stops updating once the game is finished; OnGameFinished has already hidden
		// the arrow.
		if (!_isGameFinished)
		{
			UpdateNavigation();
		}
	}
	private void FixedUpdate()
	{
		// Entities get no fixed step while paused.
		if (Paused)
			return;

		EntityManager.FixedUpdate();
	}
	/// <summary>
	/// Resumes after each physics step, so EntityManager.LateFixedUpdate follows every FixedUpdate;
	/// paused steps are skipped but the loop keeps running.
	/// </summary>
	IEnumerator LateFixedUpdate()
	{
		while (true)
		{
			yield return _waitForFixedUpdate;

			if (Paused)
				continue;

			EntityManager.LateFixedUpdate();
		}
	}
	private void LateUpdate()
	{
		// Scheduler work runs last in every frame, after all Update calls.
		Scheduler.OnLastUpdate();
	}
	/// <summary>
	/// Pauses the game while the ad shows and restores the earlier pause state afterwards, so an ad
	/// opened from the pause menu leaves the game paused; without a loaded video the callback gets
	/// NotReady right away.
	/// </summary>
	public void ShowRewardedVideo(Action<VideoAdsResult> callback)
	{
		if (AdsManager.IsVideoLoaded)
		{
			Manager.CancelTouches();

			bool savePaused = Paused;
			Paused = true;

			AdsManager.ShowRewardedVideo(
				new Callback<VideoAdsResult>((result) =>
				{
					Paused = savePaused;
					callback(result);
				}), false
			);
		}
		else
		{
			callback(VideoAdsResult.NotReady);
		}
	}
	/// <summary>
	/// Same pause save and restore as the rewarded video; without a loaded interstitial the
	/// callback runs at once.
	/// </summary>
	public void ShowInterstitial(Action callback)
	{
		if (AdsManager.IsInterstitialLoaded)
		{
			Manager.CancelTouches();
			
			bool savePaused = Paused;
			Paused = true;

			AdsManager.ShowInterstitial(
				new Callback(() =>
				{
					Paused = savePaused;
					callback();
				})
			);
		}
		else
		{
			callback();
		}
	}

	/// <summary>
	/// Builds a full-screen sprite that follows the camera and is scaled to its view width and
	/// height.
	/// </summary>
	static GameObject CreateMapOverlay()
	{
		Camera cam = Camera.main;

		GameObject overlay = Instantiate(EffectFactory.Instance.MapOverlay);
		overlay.transform.SetParent(cam.transform);
		// The z offset cancels the camera's local z; a camera at local z -10 gives the overlay
		// local z 10.
		overlay.transform.localPosition = new Vector3(0, 0, -cam.transform.localPosition.z);

		SpriteRenderer renderer = overlay.GetComponent<SpriteRenderer>();
		overlay.transform.localScale = renderer.GetScale(CameraHelper.GetWidth(cam), CameraHelper.GetHeight(cam));

		return overlay;
	}

	/// <summary>
	/// The overlay fields are static, so they are nulled here and the tweens killed; the next Show
	/// call then builds new ones.
	/// </summary>
	static void DestroyEffects()
	{
		_playerSpecialSkillOverlay = null;
		_playerSpecialSkillOverlayTween.SafeKill();

		_pauseGameOverlay = null;
		_pauseGameOverlayTween.SafeKill();
	}

	/// <summary>
	/// The first call creates the overlay and fades alpha from 0 to 230/255 over
	/// PlayerSpecialSkillOverlayDuration; later calls reactivate it and replay the kept tween
	/// forward.
	/// </summary>
	public static void ShowPlayerSpecialSkillOverlay()
	{
		if (_playerSpecialSkillOverlay == null)
		{
			_playerSpecialSkillOverlay = CreateMapOverlay();

			SpriteRenderer renderer = _playerSpecialSkillOverlay.GetComponent<SpriteRenderer>();
			renderer.sortingLayerID = Constants.SortingLayerCharacterID;
			// Sorting order -1 on the character layer draws it behind character sprites at order 0
			// or above.
			renderer.sortingOrder = -1;

			Color color = new Color(0, 0, 0, 0);
			renderer.color = color;

			_playerSpecialSkillOverlayTween = DOTween.To((float a) =>
			{
				color.a = a;
				renderer.color = color;
			}, 0, 230 / 255.0f, PlayerSpecialSkillOverlayDuration).SetAutoKill(false);

			// Fires when the backwards play reaches the start, so the overlay is deactivated only
			// after it has fully faded out.
			_playerSpecialSkillOverlayTween.onRewind = () =>
			{
				_playerSpecialSkillOverlay.SetActive(false);
			};
		}
		else
		{
			_playerSpecialSkillOverlay.SetActive(true);
			_playerSpecialSkillOverlayTween.PlayForward();
		}
	}
	/// <summary>
	/// Does nothing before the first Show, since the tween does not exist yet.
	/// </summary>
	public static void HidePlayerSpecialSkillOverlay()
	{
		if (_playerSpecialSkillOverlayTween != null)
		{
			_playerSpecialSkillOverlayTween.PlayBackwards();
		}
	}

	/// <summary>
	/// Same lazy build and reuse as the skill overlay, fading to 200/255 alpha.
	/// </summary>
	public static void ShowPauseGameOverlay()
	{
		if (_pauseGameOverlay == null)
		{
			_pauseGameOverlay = CreateMapOverlay();

			SpriteRenderer renderer = _pauseGameOverlay.GetComponent<SpriteRenderer>();
			renderer.sortingLayerID = Constants.SortingLayerUIID;
			renderer.sortingOrder = -1;

			Color color = new Color(0, 0, 0, 0);
			renderer.color = color;

			_pauseGameOverlayTween = DOTween.To((float a) =>
			{
				color.a = a;
				renderer.color = color;
			}, 0, 200 / 255.0f, PauseGameOverlayDuration).SetAutoKill(false).SetUpdate(true);

			_pauseGameOverlayTween.onRewind = () =>
			{
				_pauseGameOverlay.SetActive(false);
			};
		}
		else
		{
			_pauseGameOverlay.SetActive(true);
			_pauseGameOverlayTween.PlayForward();
		}
	}
	public static void HidePauseGameOverlay()
	{
		if (_pauseGameOverlayTween != null)
		{
			_pauseGameOverlayTween.PlayBackwards();
		}
	}

    /// <summary>
    /// Snapshot taken in EndGameSave before win rewards are added; coins collected after the game
    /// finishes are also added to _lastPCMoney.
    /// </summary>
    int _lastPCLevel = 0;
    int _lastPCStar = 0;
    int _lastPCNextLevelStar = 0;
    int _lastPCMoney = 0;
    int _lastPCHP = 0;
    int _lastPCMana = 0;

    public static int PlayerLevelUpBonusCoin
    {
        get { return PlayerLevelConfig.Instance.GetBonus(GamePrefs.PlayerLevel); }
    }
    /// <summary>
    /// Sums the HP bonus, the mana bonus when positive, the level bonus when the level rose past
    /// the snapshot, and the coins collected this run; the double coin purchase is not counted.
    /// </summary>
    public static int PlayerTotalBonusCoin
    {
        get
        {
            int total = PlayerHPBonusCoin;
            if(PlayerManaBonusCoin > 0)
            {
                total += PlayerManaBonusCoin;
            }
            if (_instance.LastPCLevel < GamePrefs.PlayerLevel)
            {
                total += PlayerLevelConfig.Instance.GetBonus(GamePrefs.PlayerLevel);
            }
            total += CollectedCoin;

            return total;
        }
    }
    /// <summary>
    /// Truncated to int; with Hp 50 of 200 the HP percent is 25, so a BonusPerHPPercent of 2 gives
    /// 50 coins.
    /// </summary>
    public static int PlayerHPBonusCoin
    {
        get
        {
            var player = MainPlayer;
            return (int)(((float)player.Hp / player.TotalHp) * 100f * Configs.BonusPerHPPercent);
        }
    }
    /// <summary>
    /// Zero when mana is empty or the special skill level is not above zero; otherwise computed
    /// like the HP bonus.
    /// </summary>
    public static int PlayerManaBonusCoin
    {
        get
        {
            var player = MainPlayer;
            if (player.Mana <= 0)
                return 0;

            if (GamePrefs.SpecialSkillLevel <= 0)
                return 0;

            return (int)(((float)player.Mana / player.TotalMana) * 100f * Configs.BonusPerManaPercent);
        }
    }

    void ShowStageClear()
    {
        TextManager.ShowHighlight(HighlightText.StageClear);
    }
    /// <summary>
    /// After EndGameCollectItemTime the stage clear is completed with the WinGame broadcast.
    /// </summary>
    void CollectItems()
    {
        CollectAllCoinsInScreen();

        gameObject.DelayCall(UITransitionConfig.Instance.EndGameCollectItemTime, CompleteStageClear);
    }
    void CompleteStageClear()
    {
        // Removed before WinGame so no later collect event changes the coin totals.
        Messenger.RemoveListener<ItemObject>(EventID.ItemCollected, OnCollectItem, false);

        Messenger.Broadcast(EventID.WinGame);
    }
    /// <summary>
    /// Only coins and gems are handled; gems go through the normal Collect path.
    /// </summary>
    void CollectAllCoinsInScreen()
    {
        TraverseCollidersInScreen((collider) =>
        {
            if (collider.IsItem())
            {
                ItemObject item = collider.GetComponent<ItemObject>();
                if (item != null)
                {
                    if (item.ItemType == ItemType.Coin)
                    {
                        // Coins swept up at the end are counted in the run total, the snapshot and
                        // the saved coins at the same time, and fly to the coin bar. This path
                        // calls CollectEndGame, not the normal collect path.
                        CollectedCoin += item.Value;
                        _lastPCMoney += item.Value;
                        Manager.AddCoinPos(item.Value, item.transform.position);
                        item.CollectEndGame();
                    }
                    else if (item.ItemType == ItemType.Gem)
                    {
                        item.Collect();
                    }
                }
            }
        });
    }
    void HoldItemsInScreen()
    {
        TraverseCollidersInScreen((collider) =>
        {
            if (collider.IsItem())
            {
                ItemObject item = collider.GetComponent<ItemObject>();
                if (item != null)
				{
					// Each item collider on screen at game end is held in place, whatever its
					// type.
					item.HoldItemEndGame();
				}
			}
		});
	}

    public int LastPCMoney
    {
        get { return _lastPCMoney; }
    }
    public int LastPCLevel
    {
        get { return _lastPCLevel; }
    }
    public int LastPCStar
    {
        get { return _lastPCStar; }
    }
    public int LastPCNextLevelStar
    {
        get { return _lastPCNextLevelStar; }
    }
    public int LastPCHP
    {
        get { return _lastPCHP; }
    }
    public int LastPCMana
    {
        get { return _lastPCMana; }
    }

    /// <summary>
    /// Clears the checkpoint, unlocks the next stage and saves the stars before taking the
    /// snapshot, then adds stars and coin bonuses.
    /// </summary>
    void EndGameSave()
    {
        StageDataManager.ResetCheckpoint(_currentZone, _currentStage);
        StageDataManager.UnlockNextStage();
        StageDataManager.SetStar(_currentZone, _currentStage, Star.CollectedStarFlag);

        _lastPCLevel = GamePrefs.PlayerLevel;
        _lastPCStar = PCInfo.Exp;
        _lastPCNextLevelStar = PCInfo.ExpToNextLevel(_lastPCLevel);
        _lastPCMoney = GamePrefs.Coin;
        _lastPCHP = MainPlayer.Hp;
        _lastPCMana = MainPlayer.Mana;

        // Only newly gained stars are added; a run that began with 1 star and collected 3 adds 2.
        PCInfo.AddStar(StarFlagHelper.Count(Star.CollectedStarFlag) - StarFlagHelper.Count(Star.BeginStarFlag));

        GamePrefs.Coin += PlayerHPBonusCoin;
        GamePrefs.Coin += PlayerManaBonusCoin;

        // The level is compared after AddStar, so stars gained here that raise the level also pay
        // the level bonus.
        if (_lastPCLevel < GamePrefs.PlayerLevel)
        {
            GamePrefs.Coin += PlayerLevelConfig.Instance.GetBonus(GamePrefs.PlayerLevel);
        }

        // The double coin purchase pays the bonus twice.
        if (GamePrefs.DoubleCoin)
        {
            // With a snapshot of 100 coins and 160 after the bonuses, 60 more is added, for 220.
            GamePrefs.Coin += GamePrefs.Coin - _lastPCMoney;
        }

        GameDataManager.SaveLocal();
    }
    
    /// <summary>
    /// _targetEnemies holds live target enemies, _hiddenEnemies those not yet seen on camera, and
    /// _navEnemy the one the arrow points at.
    /// </summary>
    EnemyNavigation _enemyNavigation;

    Enemy _navEnemy;
    List<Enemy> _targetEnemies = new List<Enemy>();

    List<Enemy> _hiddenEnemies = new List<Enemy>();

    void InitNavigation()
    {
        _enemyNavigation = Instantiate(PrefabFactory.Instance.EnemyNavigation).GetComponent<EnemyNavigation>();

        _navEnemy = null;

        // Spawn and death events keep the target lists current for the per-frame navigation
        // update.
        Messenger.AddListener<Enemy>(EventID.EnemySpawned, OnEnemySpawned, false);
        Messenger.AddListener<Enemy>(EventID.EnemyDied, OnEnemyDied, false);
    }

    void OnEnemySpawned(Enemy enemy)
    {
        // Only target enemies are tracked; one already inside the camera at spawn is marked
        // appeared and never enters the hidden list.
        if(enemy.IsTarget)
        {
			_targetEnemies.Add(enemy);

            if (!enemy.IsAppeared)
            {
                if (CameraManager.IsInCamera(enemy.Collider))
                {
                    enemy.IsAppeared = true;
                }
                else
                {
                    _hiddenEnemies.Add(enemy);
                }
            }
        }
    }

    void OnEnemyDied(Enemy enemy)
    {
        if (enemy.IsTarget)
        {
			_targetEnemies.Remove(enemy);
            _hiddenEnemies.Remove(enemy);

            // When the arrow's enemy dies, another is picked right away; a null pick hides the
            // arrow.
            if (enemy == _navEnemy)
            {
                _navEnemy = GetNavigationEnemy();
                UpdateEnemyNavigation();
            }
        }
    }

    void SetShowEnemyNavigation(bool show)
    {
        _enemyNavigation.SetShow(show);
        if (!show)
        {
            _navEnemy = null;
        }
    }

    /// <summary>
    /// Returns the nearest target enemy that has appeared, skipping the rest, or null if none has;
    /// with unappeared at 5 and appeared enemies at 8 and 3, it picks the one at 3.
    /// </summary>
    Enemy GetNavigationEnemy()
    {
        int enemyCount = _targetEnemies.Count;

        if (enemyCount == 0)
        {
            return null;
        }
        else if (enemyCount == 1)
        {
			Enemy enemy = _targetEnemies[0];
            return enemy.IsAppeared ? enemy : null;
        }

        Vector3 player = MainPlayer.transform.position;

        Enemy targetEnemy = _targetEnemies[0];
        float minDistance = float.MaxValue;

        if (targetEnemy.IsAppeared)
        {
			minDistance = player.GetDistance(targetEnemy.transform.position);
        }
        else
        {
            targetEnemy = null;
        }

        for (int i = 1; i < enemyCount; ++i)
        {
			Enemy enemy = _targetEnemies[i];

            if (enemy.IsAppeared)
            {
				float distance = player.GetDistance(enemy.transform.position);
                if (distance < minDistance)
                {
                    targetEnemy = enemy;
                    minDistance = distance;
                }
            }
        }
        return targetEnemy;
    }

    /// <summary>
    /// Counts any target enemy touching the camera, whether or not it has appeared.
    /// </summary>
    bool HasEnemyInCameraWindow()
    {
		int enemyCount = _targetEnemies.Count;
        for (int i = 0; i < enemyCount; ++i)
        {
			if (CameraManager.IsInCamera(_targetEnemies[i].Collider))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clamps the arrow into the padded camera rectangle and turns it toward the enemy; an enemy at
    /// x 30 with a right edge of 20 and padding 1 puts the arrow at x 19.
    /// </summary>
    void UpdateEnemyNavigation()
    {
        if (_navEnemy == null)
        {
            SetShowEnemyNavigation(false);
            return;
        }

        Vector3 enemyCenter = _navEnemy.CenterPosition;

        float left = CameraManager.CameraLeft + Configs.NavigationWindowPaddingLeft;
        float right = CameraManager.CameraRight - Configs.NavigationWindowPaddingRight;
        float bottom = CameraManager.CameraBottom + Configs.NavigationWindowPaddingBottom;
        float top = CameraManager.CameraTop - Configs.NavigationWindowPaddingTop;

        float x = Mathf.Clamp(enemyCenter.x, left, right);
        float y = Mathf.Clamp(enemyCenter.y, bottom, top);

        Vector3 navigationPosition = new Vector3(x, y, 0);
        _enemyNavigation.transform.position = navigationPosition;
        _enemyNavigation.transform.localRotation = navigationPosition.GetRotation(enemyCenter);
    }
    
    void UpdateNavigation()
    {
        int hiddenCount = _hiddenEnemies.Count;
        if(hiddenCount > 0)
        {
            // Walks backwards so removing an enemy does not skip the next one.
            for (int i = hiddenCount - 1; i >= 0; --i)
            {
                Enemy enemy = _hiddenEnemies[i];
                if (enemy.IsAppeared)
                {
                    _hiddenEnemies.Remove(enemy);
                    continue;
                }

				if (CameraManager.IsInCamera(enemy.Collider))
                {
                    enemy.IsAppeared = true;
                    _hiddenEnemies.Remove(enemy);
                    continue;
                }
            }
        }

        // The arrow shows only while no target enemy is on camera; a new target is chosen when it
        // appears, then kept until hidden or until that enemy dies.
        if (_enemyNavigation.IsShow)
        {
            if (HasEnemyInCameraWindow())
            {
                SetShowEnemyNavigation(false);
            }
            else
            {
                UpdateEnemyNavigation();
            }
        }
        else
        {
            if (!HasEnemyInCameraWindow())
            {
                _navEnemy = GetNavigationEnemy();
                if (_navEnemy != null)
                {
                    SetShowEnemyNavigation(true);
                    UpdateEnemyNavigation();
                }
            }
        }
    }

    /// <summary>
    /// State for the truck deploy, held between EnterStartGame and its callbacks.
    /// </summary>
    Vector3 _originalPosition;
    Animator _truckAnimator;
    GameObject _truckObj;

    /// <summary>
    /// Resuming from a checkpoint skips the truck and plays only the booster effect; the player is
    /// hidden now and shown and given controls by separate delays that do not depend on the truck
    /// tween.
    /// </summary>
    void EnterStartGame()
    {
        if(StageDataManager.GetCurrentCheckpoint(GamePrefs.CurrentZone, GamePrefs.CurrentStage) != null)
        {
            PlayBoosterDamageEffect();
            return;
        }
        
        if (_skipDeploy)
            return;

        IsDeploying = true;

        Player player = MainPlayer;

        player.ForceStand();
        HidePlayer();

        gameObject.DelayCall(UITransitionConfig.Instance.PlayerDeployDelay, ShowPlayer);
        gameObject.DelayCall(UITransitionConfig.Instance.PlayerActiveDelay, () =>
        {
            IsDeploying = false;
            SimpleSingleton<MainGameUI>.Instance.SetShowPlayerControl(true);
        });

        SimpleSingleton<MainGameUI>.Instance.QuickHidePlayerControl();

        _originalPosition = player.transform.position;

        _truckObj = PrefabFactory.Instance.PlayerTruck.Create();
        Transform truck = _truckObj.transform;

        // The truck starts PlayerTruckHorizontalDistance left of the player, drives in to the
        // player's x, waits StopDuration, drives the same distance past, and is then destroyed.
        truck.position = _originalPosition - Vector3.right * UITransitionConfig.Instance.PlayerTruckHorizontalDistance;
        _truckAnimator = truck.GetComponentInChildren<Animator>();

        Sequence sequence = DOTween.Sequence();
        sequence.SetDelay(UITransitionConfig.Instance.EnterDelay);

        sequence.Append(truck.DOMoveX(_originalPosition.x, UITransitionConfig.Instance.EnterDuration)
            .OnComplete(OnDeployPlayer).SetEase(UITransitionConfig.Instance.EaseIn));

        sequence.Append(truck.DOMoveX(_originalPosition.x + UITransitionConfig.Instance.PlayerTruckHorizontalDistance,
            UITransitionConfig.Instance.LeaveDuration).SetDelay(UITransitionConfig.Instance.StopDuration)
            .SetEase(UITransitionConfig.Instance.EaseIn));

        sequence.OnComplete(OnCompleteDeploy);
    }
    void OnDeployPlayer()
    {
        gameObject.DelayCall(UITransitionConfig.Instance.DelayOpen, () =>
        {
            // Rebind resets the animator so the Open state plays from its start.
            _truckAnimator.Rebind();
            _truckAnimator.Play(HashDictionary.Open);
        });
    }
    void OnCompleteDeploy()
    {
        Destroy(_truckObj);
    }
    void HidePlayer()
    {
        MainPlayer.SetShow(false);
    }
    void ShowPlayer()
    {
        // Mission credit for booster use is given when the player appears, and only when a booster
        // is equipped.
        if (GameManager.BoosterEquipped)
            MissionManager.OnUseBooster();

        PlayBoosterDamageEffect();

        MainPlayer.SetShow(true);

        MainPlayer.Resume();
    }

    void PlayBoosterDamageEffect()
    {
        // The effect is placed at the player's center offset by the prefab's own position; the map
        // overlay is hidden again after one second.
        if (GameManager.EnableBoosterDamage)
        {
            EffectFactory.Instance.FXBoosterDamage.Create(MainPlayer.CenterPosition +
                EffectFactory.Instance.FXBoosterDamage.transform.position);
           
            EffectManager.ShowMapOverlay();
            gameObject.DelayCall(1, EffectManager.HideMapOverlay);
        }
    }

    /// <summary>
    /// Set only by OnAwake from the spawner and cleared in ClearStatics.
    /// </summary>
    public static Player MainPlayer
    {
        get;
        private set;
    }
    public static Boss Boss
    {
        get;
        set;
    }
    public static BossHPBar BossHpBar
    {
        get;
        set;
    }

    static void ClearStatics()
    {
        MainPlayer = null;
        Boss = null;
        BossHpBar = null;
    }

    /// <summary>
    /// The setter writes Time.timeScale directly; Reset restores 1 on each awake.
    /// </summary>
    static float _speed = 1.0f;
    public static float Speed
    {
        get { return _speed; }
        set
        {
            _speed = value;
            Time.timeScale = value;
        }
    }

    static bool _paused = false;
    static float _pauseTimeScale = 1.0f;

    /// <summary>
    /// Acts only on a change: pausing saves the current time scale and sets 0, unpausing restores
    /// the saved value, and each change broadcasts PauseGame with the new state.
    /// </summary>
    public static bool Paused
    {
        get { return _paused; }
        set
        {
            if(_paused != value)
            {
                _paused = value;
                if(_paused)
                {
                    _pauseTimeScale = Time.timeScale;
                    Time.timeScale = 0;
                }
                else
                {
                    Time.timeScale = _pauseTimeScale;
                }
                
                Messenger.Broadcast<bool>(EventID.PauseGame, value);
            }
        }
    }

    /// <summary>
    /// Writes _paused directly, so no PauseGame broadcast is sent.
    /// </summary>
    static void Reset()
    {
        Speed = 1.0f;
        _paused = false;
        _pauseTimeScale = 1.0f;
    }

    /// <summary>
    /// Pools are created with three objects each in InitTextEffect.
    /// </summary>
    BasePool _normalDamageText;
    const int _normalDamageTextCount = 3;

    BasePool _criticalDamageText;
    const int _criticalDamageTextCount = 3;

    void InitTextEffect()
    {
        _normalDamageText = new BasePool(EffectFactory.Instance.TextNormalDamage, _normalDamageTextCount);
        _criticalDamageText = new BasePool(EffectFactory.Instance.TextCriticalDamage, _criticalDamageTextCount);
    }
    /// <summary>
    /// The text starts at spawnPos plus the prefab's own position and returns its object to the
    /// pool through the callback.
    /// </summary>
    public void CreateNormalDamageText(int damage, Vector3 spawnPos)
    {
        FloatTextEffect floatTextEffect = _normalDamageText.GetObject().GetComponent<FloatTextEffect>();
        floatTextEffect.PlayDamageText(spawnPos + EffectFactory.Instance.TextNormalDamage.transform.position, damage, 15, (g) =>
        {
            _normalDamageText.ReturnObject(g);
        }, 0.09f, 0.8f);
    }


    /// <summary>
    /// Same flow as the normal text, using the critical pool and prefab.
    /// </summary>
    public void CreateCriticalDamageText(int damage, Vector3 spawnPos)
    {
        FloatTextEffect floatTextEffect = _criticalDamageText.GetObject().GetComponent<FloatTextEffect>();
        floatTextEffect.PlayDamageText(spawnPos + EffectFactory.Instance.TextCriticalDamage.transform.position, damage, 15, (g) =>
        {
            _criticalDamageText.ReturnObject(g);
        }, 0.13f, 1f);
    }


    /// <summary>
    /// Default ray length for GetBelowPlatform when no length is given.
    /// </summary>
    static readonly float MaxDistanceFromPlatform = 10.0f;

    public static bool IsOutOfEnemyActiveWindow(Collider2D collider)
    {
        return CameraManager.IsOutOfCamera(collider);
    }

    public static bool IsInEnemyNormalWindow(Collider2D collider)
    {
        return CameraManager.IsInCamera(collider, Configs.EnemyNormalWindowHPadding, Configs.EnemyNormalWindowVPadding);
    }

	public static Collider2D GetBelowPlatform(Vector3 position, float maxDistance = -1)
    {
        return GetBelowPlatform(position.x, position.y, maxDistance);
    }

    /// <summary>
    /// A negative maxDistance means the default of 10; the line runs straight down from (x, y) to
    /// (x, y - 10), and the first platform in the hit array is returned, or null.
    /// </summary>
    public static Collider2D GetBelowPlatform(float x, float y, float maxDistance = -1)
    {
        if (maxDistance < 0)
        {
            maxDistance = MaxDistanceFromPlatform;
        }

        // The shared Cache.RaycastHits buffer bounds how many hits can be seen.
        RaycastHit2D[] hits = Cache.RaycastHits;
        int hitCount = Physics2D.LinecastNonAlloc(new Vector2(x, y), new Vector2(x, y - maxDistance), hits);
        for (int i = 0; i < hitCount; ++i)
        {
			Collider2D collider = hits[i].collider;
            if (collider != null)
            {
                if (collider.IsPlatform())
                {
                    return collider;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// A new list is built on each call from enemy-layer colliders overlapping the camera
    /// rectangle.
    /// </summary>
    public static List<Enemy> GetEnemiesInCamera()
    {
        float left = CameraManager.CameraLeft;
        float right = CameraManager.CameraRight;
        float bottom = CameraManager.CameraBottom;
        float top = CameraManager.CameraTop;

        Collider2D[] colliders = Cache.Colliders;
        int count = Physics2D.OverlapAreaNonAlloc(new Vector2(left, bottom), new Vector2(right, top), colliders, LayerMasks.Enemy);

        List<Enemy> enemies = new List<Enemy>();
        for (int i = 0; i < count; ++i)
        {
            if (colliders[i].IsEnemy())
            {
                enemies.Add(colliders[i].GetComponent<Enemy>());
            }
        }

        return enemies;
    }


    /// <summary>
    /// Calls back for each collider in the camera's bounds on the given layers; results share
    /// Cache.Colliders, so a callback that runs another query on that buffer overwrites the rest.
    /// </summary>
    public static void TraverseCollidersInScreen(Action<Collider2D> callback, int layerMask)
    {
		float left, bottom, right, top;
        CameraHelper.GetAABB(Camera.main, out left, out bottom, out right, out top);

        Collider2D[] colliders = Cache.Colliders;
        int count = Physics2D.OverlapAreaNonAlloc(new Vector2(left, bottom), new Vector2(right, top), colliders, layerMask);

        for (int i = 0; i < count; ++i)
        {
            callback(colliders[i]);
        }
    }
    /// <summary>
    /// Same as the overload above, but no layer mask is passed to the query.
    /// </summary>
    public static void TraverseCollidersInScreen(Action<Collider2D> callback)
    {
		float left, bottom, right, top;
        CameraHelper.GetAABB(Camera.main, out left, out bottom, out right, out top);

        Collider2D[] colliders = Cache.Colliders;
        int count = Physics2D.OverlapAreaNonAlloc(new Vector2(left, bottom), new Vector2(right, top), colliders);

        for (int i = 0; i < count; ++i)
        {
            callback(colliders[i]);
        }
    }

    /// <summary>
    /// Player input and the on-screen controls are switched together.
    /// </summary>
    public static void SetPlayerControlEnabled(bool enabled)
    {
        MainPlayer.SetControlEnabled(enabled);
        SimpleSingleton<MainGameUI>.Instance.SetShowPlayerControl(enabled);
	}
}
