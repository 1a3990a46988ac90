using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of the stage-selection scene: builds the pages (0 the shop, then one per zone, then
/// coming soon), joins the page scroller to the zone pages, stage buttons, background and truck,
/// and plays what waits from the last stage (mission reward, new stage, shop unlock).
/// </summary>
public class StageSelection : SimpleSingleton<StageSelection>
{
    private static readonly float KeyInterval = 0.1f;

    [SerializeField] private Canvas _canvas;
    [SerializeField] private HorizontalScrollSnap _horizontalScrollSnap;
    /// <summary>
    /// Page prefabs in zone order; the shop page is already the scroll root's first child.
    /// </summary>
    [SerializeField] private GameObject[] _zonePages = new GameObject[0];
    [SerializeField] private GameObject _comingSoonPage;
    [SerializeField] private StageSelectionZoneButtons _zoneButtons;
    [SerializeField] private StageSelectionZoneColor _zoneColor;
    [SerializeField] private StageSelectionHighway _highway;

    [Header("Mission")]
    [SerializeField] private Transform _missionRoot;
    [SerializeField] private MissionChest _missionChest;
    [SerializeField] private GameObject _keyPrefab;

    [Header("UI")]
    [SerializeField] private ShopButton _shopButton;
    [SerializeField] private Button _btnSettings;
    [SerializeField] private GameObject _settingsPopup;
    [SerializeField] private GameObject _unlockZoneNotify;
    [SerializeField] private Transform _coinBarRoot;
    [SerializeField] private Transform _gemBarRoot;

    private IgnoreRaycast _ignoreRaycast;
    private CurrencyBar _coinBar;
    private CurrencyBar _gemBar;
    private int _playerLevel;

    public int PageIndex { get { return _horizontalScrollSnap.PageIndex; } }
    public HorizontalScrollSnap HorizontalScrollSnap { get { return _horizontalScrollSnap; } }
    public StageSelectionZoneButtons ZoneButtons { get { return _zoneButtons; } }

    protected override void Awake()
    {
        base.Awake();
        GameManager.MainCanvas = _canvas;
        _ignoreRaycast = _canvas.GetComponent<IgnoreRaycast>();
        _playerLevel = GamePrefs.PlayerLevel;
        InitCurrencyBars();
    }

    private void Start()
    {
        Transform scrollRoot = _horizontalScrollSnap.ScrollRoot;
        for (int i = 0; i < _zonePages.Length; i++)
        {
            Instantiate(_zonePages[i], scrollRoot, false);
        }
        Instantiate(_comingSoonPage, scrollRoot, false);
        _horizontalScrollSnap.Construct();

        _zoneColor.Init();
        _highway.Init();
        _zoneButtons.Init();
        _shopButton.Construct(GoToShop);
        _btnSettings.onClick.AddListener(() => PopupHelper.Open<SettingsPopup>(_settingsPopup, _canvas.transform));

        // The stage opened by the last win looks locked until its unlock animation plays.
        if (GamePrefs.NewUnlockZone > 0)
        {
            _zoneButtons.LockStage(GamePrefs.NewUnlockZone, GamePrefs.NewUnlockStage);
        }

        _horizontalScrollSnap.ScrollImmediately(GamePrefs.CurrentZone);
        _highway.StartMove();

        EnableUI(false);
        Mission mission = MissionManager.CurrentMission;
        if (mission != null)
        {
            MissionPanel.Create(_missionRoot).Construct(mission, PlayPendingUnlocks);
        }
        else
        {
            PlayPendingUnlocks();
        }
    }

    private void OnDestroy()
    {
        GameManager.MainCanvas = null;
        Messenger.RemoveListener<int, Vector3>(EventID.AddCoinPos, _coinBar.AddSpread);
        Messenger.RemoveListener<int>(EventID.AddCoinDirect, _coinBar.AddDirect);
        Messenger.RemoveListener<int, Vector3>(EventID.AddGemPos, _gemBar.AddSpread);
        Messenger.RemoveListener<int>(EventID.AddGemDirect, _gemBar.AddDirect);
    }

    /// <summary>
    /// The coin and gem balances, made as the stage's HUD makes them: what is added from a
    /// position flies to its bar, the rest counts there at once.
    /// </summary>
    private void InitCurrencyBars()
    {
        _coinBar = PrefabFactory.Instance.CoinBar.CreateLocal(_coinBarRoot).GetComponent<CurrencyBar>();
        _coinBar.Construct(GamePrefs.Coin);
        _gemBar = PrefabFactory.Instance.GemBar.CreateLocal(_gemBarRoot).GetComponent<CurrencyBar>();
        _gemBar.Construct(GamePrefs.Gem);
        Messenger.AddListener<int, Vector3>(EventID.AddCoinPos, _coinBar.AddSpread);
        Messenger.AddListener<int>(EventID.AddCoinDirect, _coinBar.AddDirect);
        Messenger.AddListener<int, Vector3>(EventID.AddGemPos, _gemBar.AddSpread);
        Messenger.AddListener<int>(EventID.AddGemDirect, _gemBar.AddDirect);
    }

    /// <summary>
    /// Records the stage in the save and loads its scene.
    /// </summary>
    public static void PlayStage(int zone, int stage)
    {
        GamePrefs.SetCurrentStage(zone, stage);
        TransitionManager.LoadStage(zone, stage);
    }

    /// <summary>
    /// Only one checkpoint is kept, so playing another stage first warns that it will be lost.
    /// </summary>
    public void OpenStageMenu(int zone, int stage)
    {
        CheckpointData checkpoint = CheckpointData.Deserialize(GamePrefs.CheckpointJson);
        if (checkpoint == null || (checkpoint.Zone == zone && checkpoint.Stage == stage))
        {
            PlayStage(zone, stage);
            return;
        }

        Manager.ShowMessage(Configs.TextWarning, string.Format(Configs.TextOverwriteCheckpointDataFormat, checkpoint.Zone, checkpoint.Stage),
            "OK", () => PlayStage(zone, stage), true);
    }

    public void GoToShop()
    {
        _horizontalScrollSnap.ScrollTo(0);
    }

    /// <summary>
    /// Back to the zone of the current stage, where the truck stands.
    /// </summary>
    public void CloseShop()
    {
        _horizontalScrollSnap.ScrollTo(GamePrefs.CurrentZone);
    }

    /// <summary>
    /// Stars bought here may have raised the player level: the new level pays its coin bonus, as a
    /// won stage does, and the skills it unlocks get their badge.
    /// </summary>
    public void CheckLevelUp()
    {
        if (GamePrefs.PlayerLevel <= _playerLevel)
        {
            return;
        }

        _playerLevel = GamePrefs.PlayerLevel;
        Manager.AddCoinDirect(SingletonScriptableObject<PlayerLevelConfig>.Instance.GetBonus(_playerLevel));
        ShopNotificationManager.Update();
    }

    /// <summary>
    /// Blocks or allows touches on the whole scene while an animation plays.
    /// </summary>
    public void EnableUI(bool enable)
    {
        _ignoreRaycast.interactable = enable;
    }

    /// <summary>
    /// Adds the stage buttons of newly unlocked zones and refreshes the others, and the lock and
    /// price of every zone page.
    /// </summary>
    public void UpdateZones()
    {
        _zoneButtons.Construct();
        for (int zone = 1; zone <= StageDataManager.NumZoneUnlocked(); zone++)
        {
            _zoneButtons.ReInitZoneButtons(zone);
        }

        for (int zone = 1; zone <= Configs.ZoneCount; zone++)
        {
            _horizontalScrollSnap.ScrollRoot.GetChild(zone).GetComponent<StageSelectionZone>().UpdateLock();
        }
    }

    /// <summary>
    /// The zone page plays its unlock; its stage buttons rise once it is done.
    /// </summary>
    public void PlayUnlockZone(int zone, Callback onComplete)
    {
        _zoneButtons.HideZone(zone);
        _horizontalScrollSnap.ScrollRoot.GetChild(zone).GetComponent<StageSelectionZone>().Unlock(() =>
        {
            _zoneButtons.ShowZone(zone);
            onComplete.SafeInvoke();
        });
    }

    /// <summary>
    /// Keys fly one after another from the mission panel to the chest and count there as each
    /// lands; onComplete follows the last one.
    /// </summary>
    public void PlayAddKey(int keys, Vector3 from, Vector3 to, float duration, TweenCallback onComplete)
    {
        for (int i = 0; i < keys; i++)
        {
            bool last = i == keys - 1;
            GameObject key = Instantiate(_keyPrefab, _canvas.transform, false);
            key.transform.position = from;
            key.transform.DOMove(to, duration).SetDelay(i * KeyInterval).OnComplete(() =>
            {
                Destroy(key);
                _missionChest.AddKey(1);
                if (last && onComplete != null)
                {
                    onComplete();
                }
            });
        }
    }

    /// <summary>
    /// The stage opened by the last win plays its unlock and lowers the next zone's price, which
    /// the notice then shows.
    /// </summary>
    private void PlayPendingUnlocks()
    {
        if (GamePrefs.NewUnlockZone <= 0)
        {
            ShowUnlockZoneNotify(0);
            PlayUnlockShop();
            return;
        }

        _zoneButtons.PlayUnlockStage(GamePrefs.NewUnlockZone, GamePrefs.NewUnlockStage, () =>
        {
            GamePrefs.SetNewUnlockStage(-1, -1);
            GamePrefs.SeenZoneUnlockNotify = false;
            ShowUnlockZoneNotify(1);
            PlayUnlockShop();
        });
    }

    /// <summary>
    /// Until the player has scrolled to it, the next locked zone shows its price, counting down
    /// from what it was before the last newStages stages opened.
    /// </summary>
    private void ShowUnlockZoneNotify(int newStages)
    {
        int zone = StageDataManager.NumZoneUnlocked() + 1;
        if (GamePrefs.SeenZoneUnlockNotify || zone > Configs.ZoneCount)
        {
            return;
        }

        int stages = StageDataManager.TotalStageUnlocked();
        Instantiate(_unlockZoneNotify, _canvas.transform, false).GetComponent<UnlockZoneNotify>()
            .Init(GetZonePrice(zone, stages - newStages), GetZonePrice(zone, stages), zone);
    }

    /// <summary>
    /// The zone's price as StageSelectionZone charges it, in its own currency.
    /// </summary>
    private static int GetZonePrice(int zone, int stagesUnlocked)
    {
        ZoneData data = ZoneConfig.Instance.GetZoneData(zone);
        BuyData price = new BuyData(data.ZoneValue);
        price.AddCoinValue((Configs.MaxStage * (zone - 1) - stagesUnlocked) * data.PreviousStageValue.CoinValue());
        return price.Type == BuyType.Gem ? price.Gem : price.Coin;
    }

    /// <summary>
    /// After the first win the shop button appears with its unlock animation, once.
    /// </summary>
    private void PlayUnlockShop()
    {
        if (GamePrefs.UnlockShop != 1)
        {
            EnableUI(true);
            return;
        }

        _shopButton.PlayUnlockNew(() =>
        {
            GamePrefs.UnlockShop = 2;
            EnableUI(true);
        });
    }
}
