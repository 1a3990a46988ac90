/*
 * Holds references to prefabs and exposes each through a read-only property of the same name.
 * Callers reach them through the Instance that SingletonScriptableObject.Preload loads, so none
 * can be read before that load has run.
 */
using UnityEngine;

/// <summary>
/// Prefabs the game creates at run time, set in the asset.
/// </summary>
public class PrefabFactory : SingletonScriptableObject<PrefabFactory>
{
    /// <summary>
    /// Every field is private and serialized, so only the asset's inspector sets it and code can
    /// only read it through the matching getter. An unassigned slot reads as null, and its getter
    /// passes that null on unchecked. Field order carries no meaning: Unity matches serialized
    /// values by field name. Reordering keeps the asset's assignments, but renaming a field drops
    /// them unless the old name is mapped with FormerlySerializedAs.
    /// </summary>
    [SerializeField] private GameObject _boosterButton;
    [SerializeField] private GameObject _bossHPBar;
    [SerializeField] private GameObject _coinBar;
    [SerializeField] private GameObject _comingSoon;
    [SerializeField] private GameObject _coverBG;
    [SerializeField] private GameObject _enemyNavigation;
    [SerializeField] private GameObject _entityShadow;
    [SerializeField] private GameObject _fireBullet;
    [SerializeField] private GameObject _floatSprite;
    [SerializeField] private GameObject _fullMissionPanel;
    [SerializeField] private GameObject _gemBar;
    [SerializeField] private GameObject _itemShadow;
    [SerializeField] private GameObject _lockZoneButton;
    [SerializeField] private GameObject _loseTruckUI;
    [SerializeField] private GameObject _miniMissionPanel;
    [SerializeField] private GameObject _missionNotification;
    [SerializeField] private GameObject _player;
    [SerializeField] private GameObject _playerTruck;
    [SerializeField] private GameObject _previewButton;
    [SerializeField] private GameObject _previewLevelDot;
    [SerializeField] private GameObject _previewPlayer;
    [SerializeField] private GameObject _shopActionButton;
    [SerializeField] private GameObject _shopActionFinishedButton;
    [SerializeField] private GameObject _shopBuyButton;
    [SerializeField] private GameObject _shopComingSoonButton;
    [SerializeField] private GameObject _shopCostumeButton;
    [SerializeField] private GameObject _shopDailyRewardButton;
    [SerializeField] private GameObject _shopFocusObj;
    [SerializeField] private GameObject _shopFreeObj;
    [SerializeField] private GameObject _shopGroupGrid;
    [SerializeField] private GameObject _shopGroupOffer;
    [SerializeField] private GameObject _shopInGamePopup;
    [SerializeField] private GameObject _shopInspectorStats;
    [SerializeField] private GameObject _shopLevelKnob;
    [SerializeField] private GameObject _shopLoadingObj;
    [SerializeField] private GameObject _shopLockObj;
    [SerializeField] private GameObject _shopMaxLevelObj;
    [SerializeField] private GameObject _shopMiscButton;
    [SerializeField] private GameObject _shopOfferBooster;
    [SerializeField] private GameObject _shopOfferButton;
    [SerializeField] private GameObject _shopOfferNormal;
    [SerializeField] private GameObject _shopOfferPlusObj;
    [SerializeField] private GameObject _shopOfferZone;
    [SerializeField] private GameObject _shopSkillButton;
    [SerializeField] private GameObject _shopTitle;
    [SerializeField] private GameObject _shopTitleOffer;
    [SerializeField] private GameObject _shopUnlockPopup;
    [SerializeField] private GameObject _shopUpgradeableObj;
    [SerializeField] private GameObject _shopValueText;
    [SerializeField] private GameObject _stageButton;
    [SerializeField] private GameObject _stageButtonCheckpoint;
    [SerializeField] private GameObject _stageButtonGroup;
    [SerializeField] private GameObject _stageButtonStars;
    [SerializeField] private GameObject _stageButtonText;
    [SerializeField] private GameObject _starCollectPopup;
    /// <summary>
    /// Typed as the StartGamePopup component rather than as a GameObject, so the inspector only
    /// accepts an object that carries that script, and callers get the script without a
    /// GetComponent call.
    /// </summary>
    [SerializeField] private StartGamePopup _startGamePopup;
    [SerializeField] private GameObject _unlockZoneButton;
    [SerializeField] private GameObject _winTruckUI;
    [SerializeField] private GameObject _wormFilament;
    [SerializeField] private GameObject _wormFilamentTop;
    [SerializeField] private GameObject _pausePopup;
    [SerializeField] private GameObject _highlight;
    [SerializeField] private GameObject _notification;
    [SerializeField] private GameObject _messagePopup;
    [SerializeField] private GameObject _confirmPurchaseOfferPopup;
    [SerializeField] private GameObject _buyMissingCoinPopup;

    /// <summary>
    /// Each getter hands out the prefab asset itself rather than a copy, and creating an object in
    /// the scene is left to the caller's Object.Instantiate. Changing the returned object changes
    /// the prefab that every later caller receives.
    /// </summary>
    public GameObject BoosterButton { get { return _boosterButton; } }
    public GameObject BossHPBar { get { return _bossHPBar; } }
    public GameObject CoinBar { get { return _coinBar; } }
    public GameObject ComingSoon { get { return _comingSoon; } }
    public GameObject CoverBG { get { return _coverBG; } }
    public GameObject EnemyNavigation { get { return _enemyNavigation; } }
    public GameObject EntityShadow { get { return _entityShadow; } }
    public GameObject FireBullet { get { return _fireBullet; } }
    public GameObject FloatSprite { get { return _floatSprite; } }
    public GameObject FullMissionPanel { get { return _fullMissionPanel; } }
    public GameObject GemBar { get { return _gemBar; } }
    public GameObject ItemShadow { get { return _itemShadow; } }
    public GameObject LockZoneButton { get { return _lockZoneButton; } }
    public GameObject LoseTruckUI { get { return _loseTruckUI; } }
    public GameObject MiniMissionPanel { get { return _miniMissionPanel; } }
    public GameObject MissionNotification { get { return _missionNotification; } }
    public GameObject Player { get { return _player; } }
    public GameObject PlayerTruck { get { return _playerTruck; } }
    public GameObject PreviewButton { get { return _previewButton; } }
    public GameObject PreviewLevelDot { get { return _previewLevelDot; } }
    public GameObject PreviewPlayer { get { return _previewPlayer; } }
    public GameObject ShopActionButton { get { return _shopActionButton; } }
    public GameObject ShopActionFinishedButton { get { return _shopActionFinishedButton; } }
    public GameObject ShopBuyButton { get { return _shopBuyButton; } }
    public GameObject ShopComingSoonButton { get { return _shopComingSoonButton; } }
    public GameObject ShopCostumeButton { get { return _shopCostumeButton; } }
    public GameObject ShopDailyRewardButton { get { return _shopDailyRewardButton; } }
    public GameObject ShopFocusObj { get { return _shopFocusObj; } }
    public GameObject ShopFreeObj { get { return _shopFreeObj; } }
    public GameObject ShopGroupGrid { get { return _shopGroupGrid; } }
    public GameObject ShopGroupOffer { get { return _shopGroupOffer; } }
    public GameObject ShopInGamePopup { get { return _shopInGamePopup; } }
    public GameObject ShopInspectorStats { get { return _shopInspectorStats; } }
    public GameObject ShopLevelKnob { get { return _shopLevelKnob; } }
    public GameObject ShopLoadingObj { get { return _shopLoadingObj; } }
    public GameObject ShopLockObj { get { return _shopLockObj; } }
    public GameObject ShopMaxLevelObj { get { return _shopMaxLevelObj; } }
    public GameObject ShopMiscButton { get { return _shopMiscButton; } }
    public GameObject ShopOfferBooster { get { return _shopOfferBooster; } }
    public GameObject ShopOfferButton { get { return _shopOfferButton; } }
    public GameObject ShopOfferNormal { get { return _shopOfferNormal; } }
    public GameObject ShopOfferPlusObj { get { return _shopOfferPlusObj; } }
    public GameObject ShopOfferZone { get { return _shopOfferZone; } }
    public GameObject ShopSkillButton { get { return _shopSkillButton; } }
    public GameObject ShopTitle { get { return _shopTitle; } }
    public GameObject ShopTitleOffer { get { return _shopTitleOffer; } }
    public GameObject ShopUnlockPopup { get { return _shopUnlockPopup; } }
    public GameObject ShopUpgradeableObj { get { return _shopUpgradeableObj; } }
    public GameObject ShopValueText { get { return _shopValueText; } }
    public GameObject StageButton { get { return _stageButton; } }
    public GameObject StageButtonCheckpoint { get { return _stageButtonCheckpoint; } }
    public GameObject StageButtonGroup { get { return _stageButtonGroup; } }
    public GameObject StageButtonStars { get { return _stageButtonStars; } }
    public GameObject StageButtonText { get { return _stageButtonText; } }
    public GameObject StarCollectPopup { get { return _starCollectPopup; } }
    /// <summary>
    /// Passing this to Object.Instantiate returns a StartGamePopup directly, since Instantiate
    /// keeps the type of the component it is given.
    /// </summary>
    public StartGamePopup StartGamePopup { get { return _startGamePopup; } }
    public GameObject UnlockZoneButton { get { return _unlockZoneButton; } }
    public GameObject WinTruckUI { get { return _winTruckUI; } }
    public GameObject WormFilament { get { return _wormFilament; } }
    public GameObject WormFilamentTop { get { return _wormFilamentTop; } }
    /// <summary>
    /// The popup prefabs are meant for PopupHelper.Open&lt;T&gt;, which looks up T on the new copy
    /// with GetComponent. A prefab without a PopupBehaviour subclass of type T makes Open return
    /// null, even though the object is still created.
    /// </summary>
    public GameObject PausePopup { get { return _pausePopup; } }
    public GameObject Highlight { get { return _highlight; } }
    public GameObject Notification { get { return _notification; } }
    public GameObject MessagePopup { get { return _messagePopup; } }
    public GameObject ConfirmPurchaseOfferPopup { get { return _confirmPurchaseOfferPopup; } }
    public GameObject BuyMissingCoinPopup { get { return _buyMissingCoinPopup; } }
}
