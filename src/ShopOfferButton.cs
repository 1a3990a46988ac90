/*
 * Runs the shop's timed special offer: one reward combo from the shop config is picked, shown and
 * sold until its timer runs out, and is then replaced. The chosen index, start time and purchased
 * state live in GamePrefs, and UpdateOffer rebuilds the whole button from them on start, on expiry
 * and after a purchase. Clicks are handled here rather than by the attached ShopBuyButton, which
 * supplies the price display and the affordability check. A confirmed purchase flows through OnBuy
 * into ApplyOffer, which grants each reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopOfferButton : ShopBaseButton
{
    [SerializeField] private Image _background;
    [SerializeField] private Image _multipleValue;
    [SerializeField] private Transform _offerRoot;
    [SerializeField] private GameObject _countDownRoot;

    private Text _txtCountDown;
    private Button _button;
    private TimeSpan _remainTime;

    private ShopBuyButton _buyButton;

    private ShopMiscConfig _config { get { return SingletonScriptableObject<ShopConfig>.Instance.MiscConfig; } }

    private void Awake()
    {
        _button = GetComponent<Button>();
        _buyButton = GetComponent<ShopBuyButton>();

        _txtCountDown = _countDownRoot.GetComponentInChildren<Text>();
        // UIClock ticks drive OnTick, which counts _remainTime down by one second per tick.
        _countDownRoot.GetComponentInChildren<UIClock>().OnTick += OnTick;
        _button.onClick.AddListener(OnClick);

        UpdateOffer();
    }

    private void UpdateOffer()
    {
        // With no saved start time the elapsed time is zero, so the offer gets the full
        // DailyRewardSec.
        TimeSpan timeDiff = GamePrefs.OfferTime == null ? TimeSpan.Zero : DateTime.Now.Subtract(GamePrefs.OfferTime.Value);
        _remainTime = TimeSpan.FromSeconds(_config.DailyRewardSec).Subtract(timeDiff);
        // Rounds to whole seconds to match the one-second steps of OnTick; for example, 82799.6 s
        // becomes 82800 s.
        _remainTime = TimeSpan.FromSeconds(Mathf.Round((float)_remainTime.TotalSeconds));

        int offerIndex = GamePrefs.OfferIndex;
        // A missing index or an expired timer starts a new period now, with state -1 (not bought)
        // and a freshly picked combo. The recursive call then sees the full duration, so it ends
        // as long as DailyRewardSec is positive.
        if(offerIndex < 0 || _remainTime.TotalSeconds <= 0)
        {
            GamePrefs.OfferTime = DateTime.Now;
            GamePrefs.OfferState = -1;
            GamePrefs.OfferIndex = GetOfferComboIndex();
            UpdateOffer();
            return;
        }

        ConstructOfferCombo(_config.OfferCombos[offerIndex]);
        // A null callback leaves ShopBuyButton's click unwired, so purchases go through OnClick
        // below.
        _buyButton.Init(_config.OfferCombos[offerIndex].BuyData, null);

        //disable other buy button
        transform.TraverseComponentsInChildren<Image>((img) =>
        {
            // Grays every child image once the offer is bought, and clears the material otherwise
            // so a newly chosen offer is no longer gray.
            img.material = (GamePrefs.OfferState > 0) ? SingletonScriptableObject<MaterialFactory>.Instance.UIDisabled : null;
        });

        if (GamePrefs.OfferState > 0) //purchased offer. timer will be alive.
        {
            _button.interactable = false;
            _buyButton.Text.text = "Purchased";
            _buyButton.Text.color = Color.white;
            _buyButton.Icon.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconTick;
            // Cleared after the traversal above so the tick icon is not grayed out.
            _buyButton.Icon.material = null;
            ResetTimeText();
            return;
        }
        else
        {
            _button.interactable = true;
            UpdateTimeText();
        }
    }

    private void ConstructOfferCombo(ShopOfferCombo offerCombo)
    {
        // Removes the previous combo's items before building the new one.
        _offerRoot.DestroyChildren();

        //1. bg image update
        _background.sprite = SingletonScriptableObject<SpriteFactory>.Instance.OfferBGNormal(offerCombo.MultipleValue);
        _multipleValue.sprite = SingletonScriptableObject<SpriteFactory>.Instance.OfferMultipleIcon(offerCombo.MultipleValue);
        _multipleValue.gameObject.SetActive(_multipleValue.sprite != null);

        //2. create offer ui
        for (int i = 0; i < offerCombo.ShopOffers.Length; i++)
        {
            // Puts a plus sign between items: three offers give item, plus, item, plus, item.
            if (i != 0)
            {
                SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferPlusObj.Create(_offerRoot);
            }

            CreateOfferUI(offerCombo.ShopOffers[i]);
        }
    }

    private void CreateOfferUI(ShopOffer offer)
    {
        GameObject offerObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferNormal;
        Sprite sprite = null;

        switch (offer.Type)
        {
            case ShopOfferType.Coin:
                sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetCoinPackIcon(offer.Value);
                break;

            case ShopOfferType.Gem:
                sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetGemPackIcon(offer.Value);
                break;

            case ShopOfferType.Star:
                sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetStarPackIcon(offer.Value);
                break;

            case ShopOfferType.CostumeCombo:
                sprite = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.Combos[offer.Value].ComboIcon;
                break;

            // The booster cases fall through, and each one keeps a sprite that is already set, so
            // a damage booster keeps its own icon while all three share the layout code under
            // ShieldBooster.
            case ShopOfferType.DamageBooster:
                sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconBooster(Booster.Damage);
                goto case ShopOfferType.ManaBooster;

            case ShopOfferType.ManaBooster:
                sprite = (sprite == null) ? SingletonScriptableObject<SpriteFactory>.Instance.IconBooster(Booster.Mana) : sprite;
                goto case ShopOfferType.ShieldBooster;

            case ShopOfferType.ShieldBooster:
                sprite = (sprite == null) ? SingletonScriptableObject<SpriteFactory>.Instance.IconBooster(Booster.Shield) : sprite;
                offerObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferBooster;
                GameObject objBooster = offerObj.Create(_offerRoot);
                for (int i = 0; i < 5; i++)
                {
                    // Children 0 to 4 of the booster object are treated as indicators, and the
                    // first 5 - Value of them are hidden. For example, Value 3 hides 0 and 1 and
                    // shows 2 to 4 with the icon, while values of 5 or more show all five.
                    if (i < 5 - offer.Value)
                    {
                        objBooster.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    else
                    {
                        var indicator = objBooster.transform.GetChild(i).GetComponent<Image>();
                        indicator.sprite = sprite;
                    }
                }
                objBooster.GetComponentInChildren<Text>().text = string.Format("x{0}", offer.Value);
                // Returns early because the booster object is already built; the generic creation
                // below would otherwise add a second one.
                return;

            case ShopOfferType.Zone:
                offerObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopOfferZone;
                sprite = SingletonScriptableObject<SpriteFactory>.Instance.ZoneIcon(offer.Value);
                // Overrides the background set in ConstructOfferCombo, since items are created
                // after it.
                _background.sprite = SingletonScriptableObject<SpriteFactory>.Instance.OfferBGZones(offer.Value);
                break;
        }

        GameObject obj = offerObj.Create(_offerRoot);
        obj.GetComponentInChildren<Image>().sprite = sprite;

        // Zone and costume items show only their icon, with no amount label.
        if (offer.Type != ShopOfferType.Zone && offer.Type != ShopOfferType.CostumeCombo)
        {
            obj.GetComponentInChildren<Text>().text = offer.Value.ToPriceString();
        }
    }

    private void OnClick()
    {
        // An unaffordable coin or gem price opens the top-up popup instead of the confirmation.
        if (!_buyButton.IsAffordable())
        {
            _buyButton.SolveAffordable();
            return;
        }

        // The confirmation popup receives the current countdown text and reports its result to
        // OnBuy.
        ConfirmPurchaseOfferPopup.Create(gameObject, _config.OfferCombos[GamePrefs.OfferIndex].BuyData, OnBuy, _txtCountDown.text);
    }

    private void OnTick()
    {
        // The countdown keeps decreasing while popups are open; only the expiry check and the text
        // refresh wait until they close.
        _remainTime = _remainTime.Subtract(TimeSpan.FromSeconds(1));

        if (PopupBehaviour.PopupCount > 0) return; //stop tick when popup is enabled.

        // On expiry UpdateOffer sees a non-positive time and rolls a new offer, even if the old
        // one was bought.
        if (_remainTime.TotalSeconds <= 0)
        {
            UpdateOffer();
            return;
        }

        // A bought offer keeps its timer running but keeps the fixed text set by ResetTimeText.
        if (GamePrefs.OfferState <= 0) //Up time!
        {
            UpdateTimeText();
        }

    }

    private void OnBuy(bool success)
    {
        if (success)
        {
            // State is saved before granting so the offer is marked bought before the refresh and
            // rewards. The refresh comes first: a costume reward leaves for the costume tab, which
            // hides this one.
            GamePrefs.OfferState = 1; //purchased
            // Taken from the saved index before UpdateOffer runs, so the rewards match the combo
            // that was confirmed.
            ShopOfferCombo offerCombo = _config.OfferCombos[GamePrefs.OfferIndex];

            //Update!
            UpdateOffer();
            ApplyOfferCombo(offerCombo);
        }
    }

    private void ApplyOfferCombo(ShopOfferCombo offerCombo)
    {
        for (int i = 0; i < offerCombo.ShopOffers.Length; i++)
        {
            ApplyOffer(offerCombo.ShopOffers[i]);
        }
    }

    private void ApplyOffer(ShopOffer offer)
    {
        switch (offer.Type)
        {
            case ShopOfferType.Coin:
                Manager.AddCoinPos(offer.Value, transform.position);
                break;

            case ShopOfferType.Gem:
                Manager.AddGemPos(offer.Value, transform.position);
                break;

            case ShopOfferType.DamageBooster:
                Manager.AddBoosterPos(offer.Value, Booster.Damage, transform.position);
                break;

            case ShopOfferType.ManaBooster:
                Manager.AddBoosterPos(offer.Value, Booster.Mana, transform.position);
                break;

            case ShopOfferType.ShieldBooster:
                Manager.AddBoosterPos(offer.Value, Booster.Shield, transform.position);
                break;

            case ShopOfferType.Star:
                // Stars can raise the player's level, so the level-up check runs right after
                // adding them.
                PCInfo.AddStar(offer.Value);
                StageSelection.Instance.CheckLevelUp();
                break;

            case ShopOfferType.CostumeCombo:
                // Both the hat and the shirt are bought at the combo's index, which is also cast
                // to CostumeType to focus the costume tab.
                GamePrefs.PurchaseHat(offer.Value);
                GamePrefs.PurchaseShirt(offer.Value);
                ShopManager.Instance.FocusAndBuyCostume((CostumeType)offer.Value);
                break;

            case ShopOfferType.Zone:
                // Unlocks stage 1 of the offered zone, then reloads the scene.
                StageDataManager.UnlockToStage(offer.Value, 1);
                TransitionManager.ReloadScene();
                break;

            default:
                Debug.LogFormat("Undefined {0}:{1}", typeof(ShopOfferType).ToString(), offer.Type);
                break;
        }
    }

    /// <summary>
    /// A combo is eligible only if every one of its offers still gives the player something.
    /// </summary>
    private bool IsOfferComboOK(ShopOfferCombo offerCombo)
    {
        for (int i = 0; i < offerCombo.ShopOffers.Length; i++)
        {
            if (!IsOfferOK(offerCombo.ShopOffers[i]))
            {
                return false;
            }
        }

        return true;
    }

    private bool IsOfferOK(ShopOffer offer)
    {
        switch (offer.Type)
        {
            case ShopOfferType.Coin:
            case ShopOfferType.Gem:
            case ShopOfferType.DamageBooster:
            case ShopOfferType.ManaBooster:
            case ShopOfferType.ShieldBooster:
                return true;

            case ShopOfferType.Star:
                return !PCInfo.IsMaxLevel;

            case ShopOfferType.CostumeCombo:
                return !(GamePrefs.IsComboOwned(offer.Value));

            case ShopOfferType.Zone:    //zone locked & prev zone unlocked
                // For example, Value 3 needs zone 3 stage 1 locked and zone 2 stage 1 unlocked, so
                // only the next zone can be offered.
                return !StageDataManager.GetStageData(offer.Value, 1).IsUnlocked && StageDataManager.GetStageData(offer.Value - 1, 1).IsUnlocked;

            default:
                Debug.LogFormat("Undefined {0}:{1}", typeof(ShopOfferType).ToString(), offer.Type);
                return false;
        }
    }

    private void UpdateTimeText()
    {
        _txtCountDown.text = ((float)_remainTime.TotalSeconds).ToShortTimeString();
    }

    private void ResetTimeText()
    {
        _txtCountDown.text = "0m 0s";
        // Stops the clock hand, leaving the timer text fixed while the bought offer waits out its
        // period.
        _countDownRoot.GetComponentInChildren<UIClock>().HandRotateEnabled = false;

    }

    /// <summary>
    /// Tries combos in shuffled order and returns the first eligible one. If none is eligible, any
    /// index is picked at random, since the int overload of Random.Range excludes its upper bound.
    /// </summary>
    private int GetOfferComboIndex()
    {
        List<int> candidates = new List<int>();
        for (int i = 0; i < _config.OfferCombos.Length; i++)
        {
            candidates.Add(i);
        }
        candidates.Shuffle();

        for (int i = 0; i < candidates.Count; i++)
        {
            int index = candidates[i];
            if(IsOfferComboOK(_config.OfferCombos[index]))
            {
                return index;
            }
        }

        return Random.Range(0, _config.OfferCombos.Length);
    }
}
