/*
 * An in-game shop offering refills of only what the player has lost, HP or mana, each priced by
 * the amount lost, plus a rewarded video whose prize depends on that state. A purchase first
 * checks the coin balance and, when short, can buy the gap and retry. The coins are paid at once,
 * but the stat is added only when a trail effect reaches the player info panel. Closing locks
 * every button, waits for an interstitial ad, and is refused while the latest trail is still
 * moving.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopInGamePopup : PopupBehaviour
{
    [Header("UI Reference")]
    public Image manaIcon, hpIcon, specialIcon, specialPriceCoin;
    public Text txtManaPrice;
    public Text txtHPPrice;
    public Text txtAdsBonus, txtSpecialAdsBonus;
    public GameObject rootMana, rootHP, rootAds, rootSpecialAds;
    public Button btnPurchaseHP, btnPurchaseMana, btnWatchAds, btnSpecialWatchAds, btnClose;
    public GameObject purchaseHP, soldoutHP, purchaseMana, soldoutMana, watchAds, watchedAds, watchSpecialAds, watchedSpecialAds;
    public Transform playerInfoPoint;

    /// <summary>
    /// Each item is picked in Awake only when its stat has a loss; otherwise it stays null.
    /// </summary>
    ShopInGameItem _hpItem, _manaItem;
    int _adsCoin;
    Transform _playerInfoTransform;
    /// <summary>
    /// Holds the special video's prize, coins or gems, as fixed in Awake.
    /// </summary>
    BuyData _specialData;
    Tween _trailTween;
    float _trailDuration = 0.9f;

    protected override void Awake()
    {
        _playerInfoTransform = MainGameUI.Instance.PlayerInfoRoot;
        base.Awake();
        var player = MainGame.MainPlayer;

        // A full HP bar hides the HP offer; otherwise the config picks the item for the amount
        // lost.
        if (player.LostHp <= 0) {
            rootHP.SetShow(false);
        }
        else {
            rootHP.SetShow(true);
            _hpItem = ShopInGameConfig.Instance.HPItem(player.LostHp);
            hpIcon.sprite = _hpItem.Icon;
            txtHPPrice.text = _hpItem.Price.ToString();            
        }

        if (player.LostMana <= 0) {
            rootMana.SetShow(false);
        }
        else {
            rootMana.SetShow(true);
            _manaItem = ShopInGameConfig.Instance.ManaItem(player.LostMana);
            manaIcon.sprite = _manaItem.Icon;
            txtManaPrice.text = _manaItem.Price.ToString();            
        }

        _adsCoin = ShopInGameConfig.Instance.GetShopInGameStageData(GamePrefs.CurrentZone, GamePrefs.CurrentStage).AdsCoin;
        // With nothing lost at all, the plain coin video gives way to the special one.
        if (player.LostHp == 0 && player.LostMana == 0) {
            rootAds.SetShow(false);
            rootSpecialAds.SetShow(true);
            // Gems are offered while the current checkpoint has no rewarded gem video, or when
            // there is no checkpoint. Once a gem video has been rewarded there, the prize becomes
            // twice the stage coin reward; for example, AdsCoin 50 gives +100 coins.
            if (StageDataManager.GetCurrentCheckpoint() == null || !StageDataManager.GetCurrentCheckpoint().WatchAdsGem) {
                int gem = ShopInGameConfig.Instance.GetShopInGameStageData(GamePrefs.CurrentZone, GamePrefs.CurrentStage).AdsGem;
                txtSpecialAdsBonus.text = $"+{gem}";
                txtSpecialAdsBonus.color = Color.green;
                specialIcon.sprite = SpriteFactory.Instance.GetGemPackIcon(gem);
                specialPriceCoin.sprite = SpriteFactory.Instance.IconGem;
                _specialData = new BuyData(BuyType.Gem, gem);
            }
            else {
                int coin = ShopInGameConfig.Instance.GetShopInGameStageData(GamePrefs.CurrentZone, GamePrefs.CurrentStage).AdsCoin * 2;
                txtSpecialAdsBonus.text = $"+{coin}";
                txtSpecialAdsBonus.color = Color.yellow;
                specialIcon.sprite = SpriteFactory.Instance.GetCoinPackIcon(coin);
                specialPriceCoin.sprite = SpriteFactory.Instance.IconCoin;
                _specialData = new BuyData(BuyType.Coin, coin);
            }
        }
        else {
            rootAds.SetShow(true);
            rootSpecialAds.SetShow(false);
            txtAdsBonus.text = "+" + _adsCoin.ToString();
        }
        btnPurchaseHP.onClick.AddListener(OnClickHP);
        btnPurchaseMana.onClick.AddListener(OnClickMana);
        btnWatchAds.onClick.AddListener(OnClickWatchAds);
        btnSpecialWatchAds.onClick.AddListener(OnClickSpecialWatchAds);
        btnClose.onClick.AddListener(OnClickClose);
    }

    void OnClickHP() {
        // When short of coins, only the gap is bought: a price of 300 with 120 held asks for 180,
        // and this handler then runs again.
        if (GamePrefs.Coin < _hpItem.Price) {
            BuyMissingCoin(_hpItem.Price - GamePrefs.Coin, OnClickHP);
            return;
        }
        SoundManager.PlaySound(SoundID.Purchase);
        // The coins are taken and the button is locked at once, but the HP arrives only when the
        // trail finishes, about 1.1 s later.
        Manager.AddCoinDirect(-_hpItem.Price);
        btnPurchaseHP.interactable = false;
        purchaseHP.SetActive(false);
        soldoutHP.SetActive(true);
        PlusHPEffect(() => {
            MainGame.MainPlayer.Hp += _hpItem.Value;
        });
    }

    void OnClickMana() {
        // Same flow as for HP: buy the gap and retry, then pay now and add the mana when its trail
        // lands.
        if (GamePrefs.Coin < _manaItem.Price) {
            BuyMissingCoin(_manaItem.Price - GamePrefs.Coin, OnClickMana);
            return;
        }
        SoundManager.PlaySound(SoundID.Purchase);
        Manager.AddCoinDirect(-_manaItem.Price);
        btnPurchaseMana.interactable = false;
        purchaseMana.SetActive(false);
        soldoutMana.SetActive(true);
        PlusManaEffect(() => {
            MainGame.MainPlayer.Mana += _manaItem.Value;
        }); 
    }

    void OnClickWatchAds() {
        // The coin reward is paid inside the video callback and starts from the button's position.
        AdsManager.ShowRewardedVideo(() => {
            Manager.AddCoinPos(_adsCoin, btnWatchAds.transform.position);
            btnWatchAds.interactable = false;
            watchAds.SetActive(false);
            watchedAds.SetActive(true);
        }, true);
    }

    void OnClickSpecialWatchAds() {
        AdsManager.ShowRewardedVideo((VideoAdsResult result) => {
            // Only a rewarded result pays, but the button is locked whatever the result.
            if (result == VideoAdsResult.Rewarded) {
                if (_specialData.Type == BuyType.Coin) {
                    Manager.AddCoinPos(_specialData.Coin, btnSpecialWatchAds.transform.position);
                }
                else {
                    Manager.AddGemPos(_specialData.Gem, btnSpecialWatchAds.transform.position);
                    // Marking the checkpoint makes later shops at this checkpoint offer the
                    // doubled coin prize instead of gems.
                    if (StageDataManager.GetCurrentCheckpoint() != null) {
                        StageDataManager.GetCurrentCheckpoint().WatchAdsGem = true;
                    }
                }
            }
            btnSpecialWatchAds.interactable = false;
            watchSpecialAds.SetActive(false);
            watchedSpecialAds.SetActive(true);
        }, true);
    }

    void OnClickClose() {
        // Every action is locked first, so nothing can be bought while the interstitial shows;
        // Close then runs from its callback.
        btnPurchaseHP.interactable = false;
        btnPurchaseMana.interactable = false;
        btnSpecialWatchAds.interactable = false;
        btnWatchAds.interactable = false;
        AdsManager.ShowInterstitial(() => {
            Close();            
        });
    }

    public static PopupBehaviour Create(Transform parent) {
        return PopupHelper.Open<PopupBehaviour>(PrefabFactory.Instance.ShopInGamePopup, parent);
    }

    public override void Close()
    {
        // Closing is ignored while the latest trail tween plays, because the stat is added only
        // when that tween completes.
        if (_trailTween != null && _trailTween.IsPlaying()) return;
        base.Close();
    }

    void BuyMissingCoin(int coin, Callback OnBuyMissingCoinSuccess) {
        // The balance expected after buying the gap is recorded now. The retry runs only if the
        // balance later matches it exactly, so a cancelled purchase, or one that leaves another
        // balance, does nothing.
        int targetCoin = GamePrefs.Coin + coin;
        BuyMissingCoinPopup.Create(coin, () => {
            if (GamePrefs.Coin == targetCoin) {
                OnBuyMissingCoinSuccess.SafeInvoke();
            }
        });
    }

    void PlusHPEffect(System.Action onComplete) {
        // A burst effect, parented to the popup, plays at the HP icon, and the trail then starts
        // from that same point.
        var fx = SingletonScriptableObject<EffectFactory>.Instance.FXBuyHP.Create().transform;
        fx.SetParent(transform, false);
        fx.position = hpIcon.transform.position;
        CreateTrail(onComplete, SingletonScriptableObject<EffectFactory>.Instance.HPTrail, hpIcon.transform.position);
    }

    void PlusManaEffect(System.Action onComplete) {
        var fx = SingletonScriptableObject<EffectFactory>.Instance.FXBuyMana.Create().transform;
        fx.SetParent(transform, false);
        fx.position = manaIcon.transform.position;

        CreateTrail(onComplete, SingletonScriptableObject<EffectFactory>.Instance.ManaTrail, manaIcon.transform.position);
    }

    void CreateTrail(System.Action onComplete, GameObject trailPrefab, Vector3 startPoint)
    {
        var fxTransform = trailPrefab.Create().transform;
        fxTransform.SetParent(transform, false);
        Vector3 endPoint = playerInfoPoint.position;

        fxTransform.position = startPoint;
        // The move waits 0.2 s, runs for 0.9 s and uses unscaled time, so it still runs when
        // Time.timeScale is zero. When it finishes, it pulses the player info panel to 1.1 and
        // back, destroys the trail, then applies the reward.
        _trailTween = fxTransform.DOMove(endPoint, _trailDuration)
                                 .OnComplete(() => {
                                     _playerInfoTransform.DOScale(1.1f, 0.2f).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
                                     Destroy(fxTransform.gameObject);
                                     onComplete();
                                 })
                                 .SetUpdate(true)
                                 .SetDelay(0.2f);
    }
}
