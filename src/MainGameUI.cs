/*
 * Drives the in-game HUD from Messenger events: player stat bars, ammo, attack and skill buttons,
 * coin and gem counters, the pause button, the direction cue, and the end-of-game and pause
 * overlays. Awake builds the ammo row, binds the canvas and subscribes to most events. Start lays
 * out the touch buttons, creates the coin and gem bars, and only then subscribes to pause, so that
 * handler finds the gem tween built. Two reusable paused tweens slide the control buttons and the
 * gem bar. A state machine advanced in Update auto-hides the gem bar unless an end screen or the
 * shop has locked it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainGameUI : SimpleSingleton<MainGameUI>, IKeyEventListener
{
	//coin bar
	[SerializeField] private Transform _coinBarRoot;
	/// <summary>
	/// Root x before any end-screen shift, captured in InitCoinBar. FixBarPos offsets from this
	/// value rather than from the current position.
	/// </summary>
	private float _originalCoinBarPosX;
	private CurrencyBar _coinBar;
  public CurrencyBar CoinBar => _coinBar;

  [SerializeField, Header("Player Properties")] private InfoBar _hpBar;
  [SerializeField] private GameObject _shieldBarRoot;
  [SerializeField] private Transform _shieldBar;
  [SerializeField] private InfoBar _manaBar;
  [SerializeField] private Transform _extraManaBar;
  [SerializeField] private GameObject _extraManaBarRoot;

  [SerializeField, Header("Player Info")] private GameObject _playerInfoThirdRowPrefab;
  [SerializeField] private Transform _playerInfoRoot;
  public Transform PlayerInfoRoot => _playerInfoRoot;
  private Text _ammoText;

  [SerializeField] private Transform _controlButtons;

	[SerializeField]
	private GoGoUI _gogoUI;

  #region Control Buttons

  [Header("Control Buttons")]
  [SerializeField, InspectorName("Control Button")] private GameObject _controlButtonPlayer;
  [SerializeField, InspectorName("Skill")] private ControlButton _skillButton;
  [SerializeField, InspectorName("Attack")] private ControlButton _attackButton;
  /// <summary>
  /// Mana the skill needs; OnPlayerManaChanged shows the skill button only at or above it. It is
  /// read from the player config in Start.
  /// </summary>
  private int _skillMana;
  /// <summary>
  /// Slides the control buttons off the bottom: forward play hides them and backward play shows
  /// them. It is built once in InitBottomTween and never auto-killed, so it can be replayed both
  /// ways.
  /// </summary>
  private Tween _bottomTween;

  #endregion Control Buttons

  [Header("UI")]
  [SerializeField] private Button _btnPause;
  [SerializeField] private Transform _popupRoot;
  [SerializeField] private Transform _shopInGameRoot;

	[HideInInspector]
	public float DelayWinUI = 0;

  private GameObject _bg;

  private GameObject _boosterDamage;
  private GameObject _ammoBar;

  protected override void Awake()
  {
    base.Awake();

    _extraManaBarRoot.SetShow(false); _shieldBarRoot.SetShow(false);

    // The third row's children are used by index, so child 0 must be the ammo bar and child 1 the
    // damage-booster marker. The ammo bar stays hidden until an ammo event reports a positive
    // count.
    var ammoRoot = _playerInfoThirdRowPrefab.Create(_playerInfoRoot.transform).transform;
    ammoRoot.localPosition = _playerInfoThirdRowPrefab.transform.localPosition;
    _ammoBar = ammoRoot.GetChild(0).gameObject;
    _boosterDamage = ammoRoot.GetChild(1).gameObject;
    _ammoText = _ammoBar.GetComponentInChildren<Text>();
    _ammoBar.SetActive(false);

    // The canvas renders through the main camera and is published as GameManager.MainCanvas, which
    // InitBossHPBar uses as a parent; OnDestroy clears it.
    var canvas = GetComponent<Canvas>();
    canvas.worldCamera = Camera.main;
    GameManager.MainCanvas = canvas;

    KeyManager.AddListener(this);

    InitBottomTween();

    Messenger.AddListener<Player>(EventID.PlayerDied, OnPlayerDied);
    Messenger.AddListener<Stage>(EventID.StageFinished, OnStageFinished);
    Messenger.AddListener<int, int>(EventID.PlayerAmmoChanged, OnPlayerAmmoChanged);
    Messenger.AddListener<ShieldComponent>(EventID.PlayerShieldChanged, OnPlayerShieldChanged);
    Messenger.AddListener<ExtraManaComponent>(EventID.PlayerExtraManaChanged, OnPlayerExtraManaChanged);
    Messenger.AddListener<HPComponent>(EventID.PlayerHpChanged, OnPlayerHPChanged);
    Messenger.AddListener<ManaComponent>(EventID.PlayerManaChanged, OnPlayerManaChanged);
    Messenger.AddListener(EventID.PlayerRevived, OnRevived);
    Messenger.AddListener<Area>(EventID.AreaFinished, OnAreaFinish);

    Messenger.AddListener(EventID.WinGame, OnWinGame);
    Messenger.AddListener(EventID.LoseGame, OnLoseGame);

    Messenger.AddListener<bool>(EventID.PlayerShootable, OnPlayerShootable);

    Messenger.AddListener<ItemObject>(EventID.ItemCollected, OnItemCollected);
  }

  private void Start()
  {
    LayoutButtons();

    // MainGame.MainPlayer must already exist when Start runs.
    _skillMana = MainGame.MainPlayer.Config.SkillMana;

    _btnPause.onClick.AddListener(OnClickPause);

    InitCoinBar();
    InitGemBar();

    // Subscribed after InitGemBar because OnGamePaused plays _gemBarTween, which is null until
    // then.
    Messenger.AddListener<bool>(EventID.PauseGame, OnGamePaused);
	}

  /// <summary>
  /// Sets the HP bar to the player's current and total HP. The mana bar and skill button are shown
  /// only when the special skill level is unlocked. Otherwise only the mana bar is hidden and the
  /// skill button is left as it is.
  /// </summary>
  public void InitPlayerBars()
  {
    var player = MainGame.MainPlayer;
    _hpBar.InitInfoBar(player.Hp, player.TotalHp, Configs.HPPerSeed);

    if (Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel))
    {
      _skillButton.SetShow(true);
      _manaBar.SetShow(true);
      _manaBar.InitInfoBar(player.Mana, player.TotalMana, Configs.ManaPerSeed);
    }
    else
    {
      _manaBar.SetShow(false);
    }
  }

  private void InitBottomTween()
  {
    var originalY = _controlButtonPlayer.transform.localPosition.y;

    // Target is 900 units below the starting y, reached in 0.3 s with InBack easing. That starting
    // y is where PlayBackwards returns the buttons.
    _bottomTween = _controlButtonPlayer.transform.DOLocalMoveY(originalY - 900F, 0.3F).SetEase(Ease.InBack);

    _bottomTween.SetAutoKill(false);
    // Independent update runs the slide on unscaled time, so it still moves when Unity's time
    // scale is zero.
    _bottomTween.SetUpdate(true);
    _bottomTween.Pause();
  }

  /// <summary>
  /// Creates a boss HP bar under the main canvas, so GameManager.MainCanvas must be set, as Awake
  /// does. The bar is stored in MainGame.BossHpBar, where EndGameUI, OnRevived and OnGamePaused
  /// look it up to hide and show it.
  /// </summary>
  public void InitBossHPBar(Entity bossEntity, Sprite icon = null)
  {
    var barObj = UnityEngine.Object.Instantiate(SingletonScriptableObject<PrefabFactory>.Instance.BossHPBar).transform;
    barObj.SetParent(GameManager.MainCanvas.transform, false);

    MissionNotification missionNotification = MissionNotification.Instance;
    if (missionNotification != null)
    {
      barObj.SetPrevious(missionNotification.transform);
    }

    var bossBar = barObj.GetComponent<BossHPBar>();
    bossBar.InitBar(bossEntity, icon);

    MainGame.BossHpBar = bossBar;
  }

  private void OnItemCollected(ItemObject item)
  {
    // Only coins and gems are handled; any other item type is ignored here.
    switch (item.ItemType)
    {			
			case ItemType.Coin:
				OnCoinCollected(item.Value);
				break;
			case ItemType.Gem:
				OnGemCollected(item.Value, item.transform.position);
				break;
    }
  }

  /// <summary>
  /// Unsubscribes what Awake and Start subscribed, kills the control-button and gem tweens, and
  /// clears the singleton reference.
  /// </summary>
  private void OnDestroy()
  {
    _btnPause = null;
    GameManager.MainCanvas = null;
    Messenger.RemoveListener<Player>(EventID.PlayerDied, OnPlayerDied);
    Messenger.RemoveListener<Stage>(EventID.StageFinished, OnStageFinished);

    Messenger.RemoveListener<int, int>(EventID.PlayerAmmoChanged, OnPlayerAmmoChanged);
    Messenger.RemoveListener<ShieldComponent>(EventID.PlayerShieldChanged, OnPlayerShieldChanged);
    Messenger.RemoveListener<ExtraManaComponent>(EventID.PlayerExtraManaChanged, OnPlayerExtraManaChanged);
    Messenger.RemoveListener<HPComponent>(EventID.PlayerHpChanged, OnPlayerHPChanged);
    Messenger.RemoveListener<ManaComponent>(EventID.PlayerManaChanged, OnPlayerManaChanged);
    Messenger.RemoveListener<bool>(EventID.PauseGame, OnGamePaused);
    Messenger.RemoveListener(EventID.PlayerRevived, OnRevived);
    Messenger.RemoveListener<Area>(EventID.AreaFinished, OnAreaFinish);

    Messenger.RemoveListener(EventID.WinGame, OnWinGame);
    Messenger.RemoveListener(EventID.LoseGame, OnLoseGame);

    Messenger.RemoveListener<bool>(EventID.PlayerShootable, OnPlayerShootable);

    Messenger.RemoveListener<ItemObject>(EventID.ItemCollected, OnItemCollected);

    KeyManager.RemoveListener(this);

    _bottomTween.Kill();
    OnDestroyCoinBar();
    OnDestroyGemBar();

    _instance = null;
  }

  private void OnPlayerHPChanged(HPComponent hpComponent)
  {
    if (_hpBar != null)
    {
      _hpBar.ChangeValue(hpComponent.Count);
    }
  }

  private void OnPlayerManaChanged(ManaComponent manaComponent)
  {
    // Mana changes are ignored while the skill is locked, matching InitPlayerBars leaving the mana
    // bar hidden.
    if (!Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel))
      return;

    if (_manaBar != null)
    {
      _manaBar.ChangeValue(manaComponent.Count);
    }

    // Example: with SkillMana 50, a count of 49 hides the skill button and 50 shows it.
    _skillButton.SetShow(manaComponent.Count >= _skillMana);
  }

  private void OnPlayerShieldChanged(ShieldComponent shieldComponent)
  {
    // The bar's x scale is the remaining fraction, and the root is shown only while that fraction
    // is above zero. The extra-mana handler below works the same way.
    _shieldBar.SetScaleX(shieldComponent.RemainPercent());
    _shieldBarRoot.SetActive(shieldComponent.RemainPercent() > 0F);
  }

  private void OnPlayerExtraManaChanged(ExtraManaComponent extraManaComponent)
  {
    _extraManaBar.SetScaleX(extraManaComponent.RemainPercent());
    _extraManaBarRoot.SetActive(extraManaComponent.RemainPercent() > 0F);
  }

  private void OnPlayerAmmoChanged(int currentAmmo, int maxAmmo)
  {
    // The ammo row shows only while ammo is left, and the text reads current over max, for example
    // 3/10. Running out also switches the attack button back to its non-shooting icon.
    _ammoBar.SetActive(currentAmmo > 0);
    _ammoText.text = string.Format("{0}/{1}", currentAmmo, maxAmmo);

    if (currentAmmo <= 0)
    {
      OnPlayerShootable(false);
    }
  }

  private void OnPlayerShootable(bool isShootable)
  {
    // Picks the attack button's icon from the sprite factory: the shooting icon when the player
    // can shoot, the attack icon otherwise.
    if (isShootable)
    {
      _attackButton.Image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.ShootingControlIcon;
    }
    else
    {
      _attackButton.Image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.AttackControlIcon;
    }
  }

	private void OnAreaFinish(Area area)
	{
		// Plays the arrow cue toward the next area; GoGoUI.Play does nothing for HDirection.None.
		_gogoUI.Play(area.NextDirection);
	}

  private void OnPlayerDied(Player player)
  {
    // Death and stage end only disable the pause button; the end screen itself comes from the win
    // and lose events.
    SetPauseButtonEnabled(false);

	}

  private void OnStageFinished(Stage unused)
  {
    SetPauseButtonEnabled(false);
  }

  private void OnWinGame()
  {
    // The controls are hidden at once, while the end screen and win popup appear only after
    // DelayWinUI seconds.
    _controlButtonPlayer.SetActive(false);
		gameObject.DelayCall(DelayWinUI, () =>
    {
      EndGameUI();
      SingletonScriptableObject<PrefabFactory>.Instance.WinTruckUI.Create(_popupRoot, false);
    }, false);
  }

  private void OnLoseGame()
  {
    // Unlike a win, the end screen appears immediately.
    EndGameUI();
    SingletonScriptableObject<PrefabFactory>.Instance.LoseTruckUI.Create(_popupRoot, false);
    _controlButtonPlayer.SetActive(false);
  }

  /// <summary>
  /// Shared end-screen setup: hides the boss bar and pause button, pins the gem bar on screen,
  /// shifts the coin and gem bars right, and lays a cover background over the popup root. The cover
  /// is kept in _bg so OnRevived can remove it.
  /// </summary>
  private void EndGameUI()
  {
    if (MainGame.BossHpBar != null)
    {
      MainGame.BossHpBar.gameObject.SetActive(false);
    }

    SetPauseButtonEnabled(false);

    ShowGemBarAndLock();
    FixBarPos(true);

    _bg = SingletonScriptableObject<PrefabFactory>.Instance.CoverBG.Create(_popupRoot, false);
  }

  /// <summary>
  /// Reverses EndGameUI and the control hiding done by the win and lose handlers, so play can
  /// continue after a revive.
  /// </summary>
  private void OnRevived()
  {
    if (MainGame.BossHpBar != null)
    {
      MainGame.BossHpBar.gameObject.SetActive(true);
    }

    SetPauseButtonEnabled(true);
    SetShowPlayerControl(true);

    // The end screen hid the control buttons.
    _controlButtonPlayer.SetActive(true);
    _controlButtons.SetShow(true);
    HideGemBar();
    FixBarPos(false);

    if (_bg != null)
    {
      Destroy(_bg);
    }
  }

  /// <summary>
  /// Horizontal shift applied to both currency bars while a popup covers the screen.
  /// </summary>
  private static readonly float ResourceBarEndGameDeltaX = 120F;

  /// <summary>
  /// Positions come from the saved originals, not the current x, so repeated calls do not
  /// accumulate. Example: a bar at 200 moves to 320 with a popup and back to 200 without one.
  /// </summary>
  private void FixBarPos(bool havePopup)
  {
    _coinBarRoot.SetLocalPositionX(_originalCoinBarPosX + (havePopup ? ResourceBarEndGameDeltaX : 0));
    _gemBarRoot.SetLocalPositionX(_originalGemBarPosX + (havePopup ? ResourceBarEndGameDeltaX : 0));
  }

  #region Update Method

  private void Update()
  {
    UpdateGemBar();
  }

  #endregion Update Method

  #region Action Buttons Method

  /// <summary>
  /// Anchors the five touch buttons from tablet or phone spacing in Configs. Navigation buttons run
  /// left to right from the bottom-left corner; jump sits at the bottom right, attack to its left
  /// and skill above jump. Example: with left padding 40, left-button width 150 and spacing 20, the
  /// right button's left edge lands at 40 + 150 + 20 = 210. Buttons are found by child name, so the
  /// hierarchy must keep these names.
  /// </summary>
  private void LayoutButtons()
  {
		RectTransform navLeftButton = _controlButtons.GetChild("Left", true).GetComponent<RectTransform>();
		RectTransform navRightButton = _controlButtons.GetChild("Right", true).GetComponent<RectTransform>();
		RectTransform attackButton = _controlButtons.GetChild("Attack", true).GetComponent<RectTransform>();
		RectTransform jumpButton = _controlButtons.GetChild("Jump", true).GetComponent<RectTransform>();
		RectTransform skillButton = _controlButtons.GetChild("Skill", true).GetComponent<RectTransform>();

		int navLeftPaddingLeft, navBottomPaddingBottom, navHSpace, actionRightPaddingRight, actionPaddingBottom, actionHSpace, actionVSpace, touchPadding;
		if (Helper.IsTablet())
		{
			navLeftPaddingLeft = Configs.TabletNavButtonsPaddingLeft;
			navBottomPaddingBottom = Configs.TabletNavButtonsPaddingBottom;
			navHSpace = Configs.TabletNavButtonsSpace;
			actionRightPaddingRight = Configs.TabletActionButtonsPaddingRight;
			actionPaddingBottom = Configs.TabletActionButtonsPaddingBottom;
			actionHSpace = Configs.TabletActionButtonsHSpace;
			actionVSpace = Configs.TabletActionButtonsVSpace;
			touchPadding = Configs.TabletButtonsTouchPadding;
		}
		else
		{
			navLeftPaddingLeft = Configs.PhoneNavButtonsPaddingLeft;
			navBottomPaddingBottom = Configs.PhoneNavButtonsPaddingBottom;
			navHSpace = Configs.PhoneNavButtonsSpace;
			actionRightPaddingRight = Configs.PhoneActionButtonsPaddingRight;
			actionPaddingBottom = Configs.PhoneActionButtonsPaddingBottom;
			actionHSpace = Configs.PhoneActionButtonsHSpace;
			actionVSpace = Configs.PhoneActionButtonsVSpace;
			touchPadding = Configs.PhoneButtonsTouchPadding;
		}

		navLeftButton.SetBottomLeft(navLeftPaddingLeft, navBottomPaddingBottom);
		navRightButton.SetBottomLeft(navLeftPaddingLeft + navLeftButton.sizeDelta.x + navHSpace, navBottomPaddingBottom);
		jumpButton.SetBottomRight(-actionRightPaddingRight, actionPaddingBottom);
		attackButton.SetBottomRight(-actionRightPaddingRight - jumpButton.sizeDelta.x - actionHSpace, actionPaddingBottom);
		skillButton.SetBottomRight(-actionRightPaddingRight, jumpButton.GetTop() + actionVSpace);

		// Touch areas extend by touchPadding on outer sides and by half the spacing on sides
		// facing a neighbour, so two neighbours together cover the gap between them.
		navLeftButton.SetTouch(touchPadding, touchPadding, navHSpace * 0.5F, touchPadding);
		navRightButton.SetTouch(navHSpace * 0.5F, touchPadding, touchPadding, touchPadding);
		attackButton.SetTouch(touchPadding, actionVSpace * 0.5F, actionHSpace * 0.5F, touchPadding);
		jumpButton.SetTouch(actionHSpace * 0.5F, actionVSpace * 0.5F, touchPadding, touchPadding);
		skillButton.SetTouch(touchPadding, touchPadding, touchPadding, actionVSpace * 0.5F);
  }

  public void SetBoosterDamage(bool isUse)
  {
    // Toggles the damage-booster marker found in Awake's third row.
    _boosterDamage.SetActive(isUse);
  }

  public void QuickHidePlayerControl()
  {
    // Complete jumps the slide straight to its end, leaving the controls hidden without animation.
    _bottomTween.Complete();
  }

  public void SetShowPlayerControl(bool show)
  {
		// Showing first completes the tween so it starts from the hidden end, then plays it back
		// to the original position. Hiding rewinds to the start and plays forward, so the buttons
		// always slide out from fully shown.
		if (show)
		{
			_bottomTween.Complete();
			_bottomTween.PlayBackwards();
		}
		else
		{
			_bottomTween.Restart(true);
      _bottomTween.PlayForward();
    }
  }

  #endregion Action Buttons Method

  /// <summary>
  /// Pins the gem bar and shifts the currency bars, as the end screen does, while the shop is open.
  /// When the popup closes, it undoes both and calls onClosed.
  /// </summary>
  public void OpenShopInGamePopup(Callback onClosed)
  {
    var popup = ShopInGamePopup.Create(_shopInGameRoot);
    FixBarPos(true);
    ShowGemBarAndLock();

    popup.OnClosed += () =>
    {
      HideGemBar();
      FixBarPos(false);
      onClosed.SafeInvoke();
    };
  }

  #region Pause

  private void OnClickPause()
  {
    // Ignores clicks, the back key and app pauses while the pause button is hidden or disabled, as
    // after death, at stage end or on an end screen.
    if (!_btnPause.gameObject.activeSelf || !_btnPause.interactable)
      return;
    PausePopup.Create(_popupRoot);
  }

  private void SetPauseButtonEnabled(bool enabled)
  {
    _btnPause.SetShow(enabled);
    _btnPause.interactable = enabled;
  }

  private void OnGamePaused(bool isPaused)
  {
    // The pause button is hidden while paused. The controls slide out and back only when the
    // player has control and no deploy is running; otherwise they are left as they are.
    SetPauseButtonEnabled(!isPaused);

    if (MainGame.MainPlayer.IsControlEnabled() && !MainGame.IsDeploying)
    {
      SetShowPlayerControl(!isPaused);
    }

    if (isPaused)
    {
      // While paused, the gem bar is slid on screen directly through its tween, and its completion
      // callback still moves the state to Showed.
      _gemBarTween.PlayForward();
      MissionNotification missionNotification = MissionNotification.Instance;
      if (missionNotification != null)
      {
        if (!missionNotification.Showing)
        {
          // The flags record only what this pause changed. Resuming hides the mission notification
          // only if pausing showed it, and shows the boss bar only if pausing hid it.
          _showMissionNotification = true;
          missionNotification.Show();
        }

        BossHPBar bossHpBar = MainGame.BossHpBar;
        if (bossHpBar != null)
        {
          _hideBossHpBar = true;
          bossHpBar.Hide();
        }
      }
    }
    else
    {
      _gemBarTween.PlayBackwards();
      if (_showMissionNotification)
      {
        MissionNotification missionNotification = MissionNotification.Instance;
        if (missionNotification != null)
        {
          missionNotification.Hide();
        }
        _showMissionNotification = false;
      }

      if (_hideBossHpBar)
      {
        BossHPBar bossHpBar = MainGame.BossHpBar;
        if (bossHpBar != null)
        {
          bossHpBar.Show();
        }
        _hideBossHpBar = false;
      }
    }
  }

  /// <summary>
  /// Set on pause and cleared on resume by OnGamePaused.
  /// </summary>
  private bool _showMissionNotification;
  private bool _hideBossHpBar;

  private void OnApplicationPause(bool isPaused)
  {
    // Pausing the app opens the pause popup only when no other popup is already open. Unity also
    // sends false at start and on resume; that opens nothing.
    if (isPaused && PopupBehaviour.PopupCount <= 0)
    {
      OnClickPause();
    }
  }

  public void OnUpdateKey()
  {
    // The back key goes through the same guard as the pause button.
    if (KeyManager.BackPressed)
    {
      OnClickPause();
    }
  }

  #endregion Pause

  #region StartGame Popup

  public bool HasStartGamePopup()
  {
    return _startGamePopup != null;
  }

  StartGamePopup _startGamePopup;

  /// <summary>
  /// Reuses one popup instance under the popup root, creating it only the first time, and calls
  /// Prepare on every request.
  /// </summary>
  public StartGamePopup CreateStartGamePopup()
  {
    if (_startGamePopup == null)
    {
      _startGamePopup = Instantiate(SingletonScriptableObject<PrefabFactory>.Instance.StartGamePopup, _popupRoot, false);
    }
    _startGamePopup.Prepare();

    return _startGamePopup;
  }

  #endregion StartGame Popup

  #region Coin

	private void InitCoinBar()
	{
		// Creates the coin bar from the factory prefab with the saved coin total, then listens for
		// coin additions that fly from a world position or land directly.
		_coinBar = SingletonScriptableObject<PrefabFactory>.Instance.CoinBar.CreateLocal(_coinBarRoot).GetComponent<CurrencyBar>();
		_coinBar.Construct(GamePrefs.Coin);

		_originalCoinBarPosX = _coinBarRoot.localPosition.x;

		Messenger.AddListener<int, Vector3>(EventID.AddCoinPos, OnAddCoinPos);
		Messenger.AddListener<int>(EventID.AddCoinDirect, OnAddCoinDirect);
	}

  void OnCoinCollected(int value)
  {
    _coinBar.AddDirect(value);
  }

  void OnAddCoinPos(int coin, Vector3 pos)
  {
    _coinBar.AddSpread(coin, pos);
  }

  void OnAddCoinDirect(int coin)
  {
    _coinBar.AddDirect(coin);
  }

  void OnDestroyCoinBar()
  {
    Messenger.RemoveListener<ItemObject>(EventID.ItemCollected, OnItemCollected);
    Messenger.RemoveListener<int, Vector3>(EventID.AddCoinPos, OnAddCoinPos);
    Messenger.RemoveListener<int>(EventID.AddCoinDirect, OnAddCoinDirect);
  }

  #endregion Coin
	
	#region Gem

	[SerializeField]
	private Transform _gemBarRoot;

	private CurrencyBar _gemBar;
	private Tween _gemBarTween;
	private float _gemBarShowTime;
	/// <summary>
	/// Seconds the gem bar stays fully shown before auto-hiding, and the length of its slide in or
	/// out.
	/// </summary>
	private readonly float GemBarHoldDuration = 2.4F;
	private readonly float GemBarShowDuration = 0.2F;

	/// <summary>
	/// Forward play moves Hidden to Showing, and its completion moves it to Showed. Backward play
	/// moves to Hiding, and its rewind callback moves it to Hidden.
	/// </summary>
	private enum GemBarState
	{
		Hidden,
		Hiding,
		Showing,
		Showed
	}

  private GemBarState _gemBarState;
	private float _originalGemBarPosX;

	private void InitGemBar()
	{
		_gemBar = SingletonScriptableObject<PrefabFactory>.Instance.GemBar.CreateLocal(_gemBarRoot).GetComponent<CurrencyBar>();
		_gemBar.Construct(GamePrefs.Gem);

		_originalGemBarPosX = _gemBarRoot.transform.localPosition.x;

    Messenger.AddListener<int>(EventID.AddGemDirect, OnAddGemDirect);
    Messenger.AddListener<int, Vector3>(EventID.AddGemPos, OnAddGemPos);

		// The root is first moved 300 units up, then tweened back down to where it began, so
		// forward play shows the bar and a rewind hides it above.
		_gemBarRoot.SetLocalPositionY(_gemBarRoot.localPosition.y + 300);
		_gemBarTween = _gemBarRoot.DOLocalMoveY(_gemBarRoot.localPosition.y - 300, GemBarShowDuration).SetEase(Ease.OutBack).
      SetAutoKill(false).
			OnComplete(OnGemBarShowed).
			OnRewind(OnGemBarHidden).
			SetUpdate(true).
      Pause();
  }

  /// <summary>
  /// While true, UpdateGemBar stops the hold timer so the bar stays shown; only HideGemBar clears
  /// it.
  /// </summary>
  private bool _lockGemBar;

  private void ShowGemBarAndLock()
  {
    _lockGemBar = true;
    ShowGemBar();
  }

  private void ShowGemBar()
	{
		// An already fully shown bar returns without resetting the hold timer. While Showing or
		// Hiding, the timer restarts at zero and the tween turns forward.
		if (_gemBarState == GemBarState.Showed)
			return;

		_gemBarShowTime = 0;
		_gemBarTween.PlayForward();
		_gemBarState = GemBarState.Showing;
	}

	private void HideGemBar()
	{
    // The lock is cleared first, so even a bar that is already hidden is unlocked.
    _lockGemBar = false;
		if (_gemBarState == GemBarState.Hidden)
			return;

    _gemBarTween.PlayBackwards();
    _gemBarState = GemBarState.Hiding;
	}

	private void UpdateGemBar()
	{
		// Only the Showed state counts time. Example: with 0.5 s frames, the fifth frame reaches
		// 2.5 s, above 2.4, and starts the hide.
		switch (_gemBarState)
		{
			case GemBarState.Showed:
        if (_lockGemBar) return;

				_gemBarShowTime += Time.deltaTime;
				if (_gemBarShowTime > GemBarHoldDuration)
				{
					HideGemBar();
				}

				break;
		}
	}

	private void OnGemBarShowed()
	{
		_gemBarState = GemBarState.Showed;
	}

	private void OnGemBarHidden()
	{
		_gemBarState = GemBarState.Hidden;
	}

	private void OnGemCollected(int value, Vector3 startPos)
	{
		// Gems fly for 0.4 s, plus the 0.2 s slide when the bar is hidden or hiding. A collection
		// from a hidden bar therefore takes 0.6 s and arrives after the bar is back in place.
		var duration = 0.4F;
		switch (_gemBarState)
		{
			case GemBarState.Hidden:
			case GemBarState.Hiding:
				duration += GemBarShowDuration;
				break;
		}

		ShowGemBar();

    _gemBar.AddSingleLinear(value, startPos, duration);
  }

  void OnAddGemPos(int gem, Vector3 pos)
  {
    // Spread and direct additions update the counter without forcing the bar on screen, unlike a
    // collected gem.
    _gemBar.AddSpread(gem, pos);
  }

  void OnAddGemDirect(int gem)
  {
    _gemBar.AddDirect(gem);
  }

	private void OnDestroyGemBar()
	{
		Messenger.RemoveListener<int>(EventID.AddGemDirect, OnAddGemDirect);
		Messenger.RemoveListener<int, Vector3>(EventID.AddGemPos, OnAddGemPos);
		_gemBarTween.Kill();
	}

	#endregion Gem
}
