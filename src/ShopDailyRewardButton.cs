/*
 * Drives a shop button for a timed daily reward. GamePrefs holds the chosen reward index and the
 * time it was picked, so the reward and its countdown carry over between sessions. UpdateReward
 * picks a reward when the index is -1 and works out the remaining time. It then shows either a
 * countdown or a collect button. UIClock ticks count the time down, and reaching zero re-runs
 * UpdateReward. Collecting grants the reward and resets the index to -1, which makes UpdateReward
 * pick a new reward and restart the full wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopDailyRewardButton : ShopBaseButton {
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private GameObject _collectRoot;
    [SerializeField]
    private GameObject _countDownRoot;
    [SerializeField]
    private Text _txtValue;

    /// <summary>
    /// Found among the countdown root's children in Awake rather than assigned in the inspector.
    /// </summary>
    private Text _txtCountDown;

    /// <summary>
    /// Gates OnTick, so clock ticks are ignored while the collect view is showing.
    /// </summary>
    private bool _countDown = false;
    private GameObject _freeObj;

    /// <summary>
    /// Holds whole seconds after the rounding in UpdateReward, and OnTick lowers it by one second
    /// per tick.
    /// </summary>
    private TimeSpan _remainTime;

    /// <summary>
    /// Reads the singleton config on every access rather than caching it.
    /// </summary>
    private ShopMiscConfig _config {
        get {
            return ShopConfig.Instance.MiscConfig;
        }
    }

    private void Awake() {
        GetComponent<Button>().onClick.AddListener(OnClickSelect);
        _txtCountDown = _countDownRoot.GetComponentInChildren<Text>();
        _collectRoot.GetComponent<Button>().onClick.AddListener(OnClickCollect);
        _countDownRoot.GetComponentInChildren<UIClock>().OnTick += OnTick;
        // Runs last, because it needs _txtCountDown, which is assigned just above.
        UpdateReward();
    }

    private void UpdateReward() {
        if (GamePrefs.CurrentDailyRewardIndex < 0) {
            GamePrefs.DailyRewardTime = DateTime.Now;
            GamePrefs.CurrentDailyRewardIndex = GetRandomDailyReward();
        }
        UpdateUI(_config.DailyRewards[GamePrefs.CurrentDailyRewardIndex]);
        // With no stored time, the elapsed time falls back to Configs.DailyRewardTime seconds. For
        // example, with DailyRewardSec 86400 and an elapsed time of 3600.4 s, the remaining time
        // is 82799.6 s, which rounds to 82800 s.
        var elapsedTime = GamePrefs.DailyRewardTime == null ? TimeSpan.FromSeconds(Configs.DailyRewardTime) : DateTime.Now.Subtract(GamePrefs.DailyRewardTime.Value);
        _remainTime = TimeSpan.FromSeconds(_config.DailyRewardSec).Subtract(elapsedTime);
        _remainTime = TimeSpan.FromSeconds(Mathf.Round((float)_remainTime.TotalSeconds));
        // A remaining time of zero or less means the reward can be collected.
        var isZeroRemainTime = _remainTime.TotalSeconds <= 0;
        _countDownRoot.SetActive(!isZeroRemainTime);
        _collectRoot.SetActive(isZeroRemainTime);
        if (!isZeroRemainTime) {
            // While counting down, this hides the amount and replaces the icon that UpdateUI just
            // set, so the reward stays hidden until it can be collected.
            _txtValue.gameObject.SetActive(false);
            _icon.sprite = SpriteFactory.Instance.IconRandom;
            if (_freeObj != null) {
                Destroy(_freeObj);
            }
        }
        else {
            // The free marker is created at most once and is destroyed again when a new countdown
            // starts.
            if (_freeObj == null) {
                _freeObj = PrefabFactory.Instance.ShopFreeObj.CreateWithLocalPosition(transform);
            }
        }
        _countDown = !isZeroRemainTime;
        UpdateTimeText();
    }

    private void UpdateUI(DailyReward dailyReward) {
        _icon.sprite = dailyReward.Icon;
        switch (dailyReward.Type) {
            case DailyReward.RewardType.BoosterDamage:
            case DailyReward.RewardType.BoosterShield:
            case DailyReward.RewardType.BoosterMana:
                _txtValue.gameObject.SetActive(false);
                break;
            case DailyReward.RewardType.Coin:
            case DailyReward.RewardType.Gem:
                _txtValue.gameObject.SetActive(true);
                _txtValue.text = dailyReward.Value.ToString();
                break;
        }
    }

    private void OnClickSelect() {
        ShopManager.Instance.FocusItem(transform);
        var dailyReward = _config.DailyRewards[GamePrefs.CurrentDailyRewardIndex];
        // Shows a generic message while the countdown runs. Once it reaches zero, it shows the
        // reward's value and type name, plus an "s" suffix when the value is above 1.
        if (_remainTime.TotalSeconds > 0) {
            ShopManager.Inspector.InspectMisc(Configs.TextDailyRewardTitle, "Come back every day to collect your reward");
        }
        else {
            ShopManager.Inspector.InspectMisc(Configs.TextDailyRewardTitle, string.Format(Configs.TextDailyRewardContentFormat, dailyReward.Value, dailyReward.Type.ToString(), dailyReward.Value > 1 ? "s" : string.Empty));
        }
    }

    private void OnClickCollect() {
        // The reward must be granted before the index is reset to -1. UpdateReward then picks a
        // new reward and stamps the current time, and OnClickSelect refreshes the inspector to the
        // countdown message.
        CollectReward(_config.DailyRewards[GamePrefs.CurrentDailyRewardIndex]);
        GamePrefs.CurrentDailyRewardIndex = -1;
        UpdateReward();
        OnClickSelect();
        ShopNotificationManager.Update();
        MissionManager.OnGetDailyReward();
    }

    /// <summary>
    /// Each booster type maps to its Booster value. Every branch passes the icon's world position
    /// to the Manager call.
    /// </summary>
    private void CollectReward(DailyReward dailyReward) {
        switch(dailyReward.Type) {
            case DailyReward.RewardType.BoosterDamage:
                Manager.AddBoosterPos(dailyReward.Value, Booster.Damage, _icon.transform.position);
                break;
            case DailyReward.RewardType.BoosterShield:
                Manager.AddBoosterPos(dailyReward.Value, Booster.Shield, _icon.transform.position);
                break;
            case DailyReward.RewardType.BoosterMana:
                Manager.AddBoosterPos(dailyReward.Value, Booster.Mana, _icon.transform.position);
                break;
            case DailyReward.RewardType.Coin:
                Manager.AddCoinPos(dailyReward.Value, _icon.transform.position);
                break;
            case DailyReward.RewardType.Gem:
                Manager.AddGemPos(dailyReward.Value, _icon.transform.position);
                break;
        }
    }

    private void OnTick() {
        if (!_countDown) {
            return;
        }
        // Assumes one tick per second. At zero, UpdateReward switches the view to the collect
        // button instead of showing a negative time.
        _remainTime = _remainTime.Subtract(TimeSpan.FromSeconds(1));
        if (_remainTime.TotalSeconds <= 0) {
            UpdateReward();
        }
        else {
            UpdateTimeText();
        }
    }

    private void UpdateTimeText() {
        _txtCountDown.text = ((float)_remainTime.TotalSeconds).ToShortTimeString();
    }

    private int GetRandomDailyReward() {
        // When the skill check passes, any index from 0 to Length-1 can be chosen. Otherwise,
        // BoosterMana entries are excluded and the first index of the shuffled remainder is used.
        // At least one non-BoosterMana entry is needed, because an empty list makes randomIndex[0]
        // throw.
        if (Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel)) {
            return Random.Range(0, _config.DailyRewards.Length);
        }
        var randomIndex = new List<int>();
        for (var i = 0; i < _config.DailyRewards.Length; i++) {
            if (_config.DailyRewards[i].Type != DailyReward.RewardType.BoosterMana) {
                randomIndex.Add(i);
            }
        }
        randomIndex.Shuffle();
        return randomIndex[0];
    }
}
