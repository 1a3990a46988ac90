/*
 * Shows the expanded view of one mission and lets the player swap it for another, paid in coins or
 * by a rewarded video, or finish it at once for gems. Construct fills the icon, description,
 * progress bar and reward texts from the mission and MissionConfig, and caches both prices for the
 * button handlers. The swap itself is done by whoever sets ReplaceDelegate. While showing, Update
 * ticks the progress bar and hides the panel when a press lands outside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FullMissionPanel : MissionPanelBehaviour {
  /// <summary>
  /// Performs the actual swap and reports success; when it is unset, Replace returns false and no
  /// coins are taken.
  /// </summary>
  public Func<bool> ReplaceDelegate { get; set; }

  public Vector3 SpawnCoinPosition { get { return _spawnCoin.position; } }
  public Vector3 SpawnKeyPosition { get { return _spawnKey.position; } }

  public override void Construct(Mission mission) {
    base.Construct(mission);

    MissionSpriteFactory spriteFactory = MissionSpriteFactory.Instance;
    MissionConfig config = MissionConfig.Instance;
    MissionRewardData reward = config.GetReward(mission.Level);

    _coinToReplace = config.ReplaceCoin;
    _gemToFinish = reward.GemToFinish;

    _icon.sprite = spriteFactory.GetIcon(mission.Action, mission.TargetId);
    _iconFrame.sprite = spriteFactory.GetFrame(mission.Level);
    _desc.text = mission.GetDescription();
    _progressBar.Construct(mission.Total, mission.Count, true);
    _rewardCoin.text = reward.Coin.ToString();
    _rewardKey.text = reward.Key.ToString();
    _replaceCoin.text = _coinToReplace.ToString();
    _finishGem.text = _gemToFinish.ToString();
  }

  protected override void SetInteractable(bool interactable) {
    _replaceByCoin.interactable = interactable;
    _replaceByVideo.interactable = interactable;
  }

  protected override void OnMissionProgressChanged(Mission mission) {
    // Progress events come from every mission, so only this panel's own mission moves the bar.
    if (mission == _mission)
      _progressBar.NextCount = _mission.Count;
  }

  public void ReplaceByCoin() {
    Manager.CancelTouches();
    if (_coinToReplace > GamePrefs.Coin) {
      Manager.ShowBuyCoinPopup(_coinToReplace);
    } else {
      // Coins are deducted only after the player confirms and only if the delegate reports a
      // successful swap.
      Manager.ShowConfirm(Configs.ConfirmReplaceMission, (bool yes) => {
        if (yes && Replace()) {
          Manager.AddCoinDirect(-_coinToReplace);
        }
      });
    }
  }

  public void ReplaceByVideo() {
    Manager.CancelTouches();
    if (Helper.IsOnline()) {
      Manager.ShowConfirm(Configs.ConfirmReplaceMission, (bool yes) => {
        if (yes) AdsManager.ShowRewardedVideo((VideoAdsResult result) => {
          // Only a rewarded result swaps the mission; a failed result shows the not-ready message
          // and any other result does nothing.
          if (result.IsRewarded()) {
            Replace();
          } else if (result == VideoAdsResult.Failed) {
            Manager.ShowMessage(Configs.TextAdsNotReady);
          }
        });
      });
    } else {
      Manager.ShowMessage(Configs.TextInternetError);
    }
  }

  public void FinishMission() {
    Manager.CancelTouches();
    if (_gemToFinish > GamePrefs.Gem) {
      Manager.ShowMessage(Configs.TextNotEnoughGems);
    } else {
      Manager.ShowConfirm(Configs.ConfirmFinishMission, (bool yes) => {
        if (yes) {
          Manager.AddGemDirect(-_gemToFinish);
          ForceComplete();
        }
      });
    }
  }

  private bool Replace() {
    return ReplaceDelegate != null ? ReplaceDelegate() : false;
  }

  private void ForceComplete() {
    _mission.ForceComplete();
    _progressBar.ForceComplete();

    // When the panel sits inside a MissionPanel, canvas raycasts are blocked during that panel's
    // completion sequence, and the callback restores the earlier interactable value rather than
    // forcing it to true.
    MissionPanel parentPanel = GetComponentInParent<MissionPanel>();
    if (parentPanel != null) {
      Canvas canvas = GameManager.MainCanvas;
      IgnoreRaycast ignoreRaycast = canvas.GetComponent<IgnoreRaycast>();
      bool interactable = ignoreRaycast.interactable;
      ignoreRaycast.interactable = false;
      parentPanel.OnComplete(() => {
        ignoreRaycast.interactable = interactable;
      });
    }
  }

  private void Update() {
    if (!_isShowing || _isTransitioning)
      return;
    // The bar is ticked whenever the panel is showing and not transitioning, even when touch
    // handling is off.
    _progressBar.OnUpdate();

    if (!_isTouchEnabled)
      return;
    int count = Input.touchCount;
    if (count > 0) {
      // Only the first touch that began this frame is handled, and mouse clicks are checked only
      // when there are no touches at all.
      for (int i = 0; i < count; i++) {
        Touch touch = Input.GetTouch(i);
        if (touch.phase == TouchPhase.Began) {
          OnTouchPressed(touch.position, touch.fingerId);
          break;
        }
      }
    } else if (Input.GetMouseButtonDown(0)) {
      OnTouchPressed(Input.mousePosition);
    }
  }

  /// <summary>
  /// pointerId defaults to -1, the mouse pointer id that IsPointerOverGameObject expects.
  /// </summary>
  private void OnTouchPressed(Vector3 position, int pointerId = -1) {
    if (EventSystem.current.IsPointerOverGameObject(pointerId)) {
      List<RaycastResult> results = new List<RaycastResult>();
      PointerEventData data = new PointerEventData(EventSystem.current);
      data.position = position;
      EventSystem.current.RaycastAll(data, results);

      // The panel stays open when the topmost hit is a TouchPanel, lies under a popup, or belongs
      // to this panel's own hierarchy; a press over no UI, or over any other UI, hides it.
      if (results.Count > 0) {
        var topGameObject = results[0].gameObject;
        if (topGameObject.HasComponent<TouchPanel>()) {
          return;
        } else if (topGameObject.GetComponentInParent<PopupBehaviour>() != null) {
          return;
        } else if (gameObject.Contains(topGameObject)) {
          return;
        }
      }
    }

    Hide();
  }

  [SerializeField] private Image _icon;
  [SerializeField] private Image _iconFrame;
  [SerializeField] private Text _desc;
  [SerializeField] private ProgressBar _progressBar;
  [SerializeField] private Text _rewardCoin;
  [SerializeField] private Transform _spawnCoin;
  [SerializeField] private Text _rewardKey;
  [SerializeField] private Transform _spawnKey;
  [SerializeField] private Text _replaceCoin;
  [SerializeField] private Button _replaceByCoin;
  [SerializeField] private Button _replaceByVideo;
  [SerializeField] private Text _finishGem;
  private int _coinToReplace;
  private int _gemToFinish;
}
