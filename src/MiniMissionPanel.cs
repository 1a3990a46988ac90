/*
 * Shows a compact mission badge with its mini icon, frame, key reward and a count/total label,
 * refreshed whenever this mission's progress event arrives; pressing it calls Minimize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MiniMissionPanel : MissionPanelBehaviour, IPointerDownHandler {
  public override void Construct(Mission mission) {
    base.Construct(mission);
    MissionSpriteFactory spriteFactory = MissionSpriteFactory.Instance;
    MissionConfig config = MissionConfig.Instance;
    MissionRewardData reward = config.GetReward(mission.Level);
    _icon.sprite = spriteFactory.GetMiniIcon(mission.Action, mission.TargetId);
    _iconFrame.sprite = spriteFactory.GetMiniFrame(mission.Level);
    _rewardKey.text = reward.Key.ToString();
    UpdateProgress();
  }

  protected override void OnMissionProgressChanged(Mission mission) {
    if (mission == _mission)
      UpdateProgress();
  }

  private void UpdateProgress() {
    int total = _mission.Total;
    // Clamps again for display, so a count of 7 against a total of 5 reads 5/5 and a negative
    // count reads 0/5.
    int count = Mathf.Clamp(_mission.Count, 0, total);
    _progress.text = string.Format("{0}/{1}", count, total);
  }

  void IPointerDownHandler.OnPointerDown(PointerEventData data) {
    Minimize();
  }

  [SerializeField] private Image _icon;
  [SerializeField] private Image _iconFrame;
  [SerializeField] private Text _progress;
  [SerializeField] private Text _rewardKey;
}
