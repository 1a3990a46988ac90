/*
 * Tracks one miscellaneous goal, such as rating the game or using a booster. Each hook inherited
 * from the base class adds one only when it matches this mission's target, so outside code can
 * call every hook on every mission. On completion, the rate and like goals also set persistent
 * flags in GamePrefs.
 */
using UnityEngine;

public class MiscMission : Mission {
  private MiscTarget _target;
  public void Construct(MiscTarget target, int total, int count, MissionLevel level) {
    _target = target;
    Construct(total, count, level);
  }

  public override MissionAction Action {
    get { return MissionAction.Misc; }
  }

  public override int TargetId {
    get { return (int)_target; }
  }

  public override void OnRateGame() {
    if (_target == MiscTarget.RateGame) {
      Count++;
    }
  }

  public override void OnLikeFacebook() {
    if (_target == MiscTarget.LikeFacebook) {
      Count++;
    }
  }

  public override void OnGetDailyReward() {
    if (_target == MiscTarget.GetDailyReward) {
      Count++;
    }
  }

  public override void OnUpgradeSkill() {
    if (_target == MiscTarget.UpgradeSkill) {
      Count++;
    }
  }

  public override void OnUseBooster() {
    if (_target == MiscTarget.UseBooster) {
      Count++;
    }
  }

  public override void OnHitCheckpoint() {
    if (_target == MiscTarget.HitCheckpoint) {
      Count++;
    }
  }

  protected override void OnCompleted() {
    // The base call removes the listeners; the rate and like flags are then written once, because
    // OnCompleted runs only on the step where Count first reaches the total.
    base.OnCompleted();
    if (_target == MiscTarget.RateGame) {
      GamePrefs.RatedGame = true;
    } else if (_target == MiscTarget.LikeFacebook) {
      GamePrefs.LikedFacebook = true;
    }
  }

  public override string GetDescription() {
    if (_target == MiscTarget.RateGame) {
      return "Rate us";
    } else if (_target == MiscTarget.LikeFacebook) {
      return "Like us";
    } else if (_target == MiscTarget.GetDailyReward) {
      return "Get daily reward";
    } else if (_target == MiscTarget.UpgradeSkill) {
      return "Upgrade skill";
    } else if (_target == MiscTarget.UseBooster) {
      return "Use booster";
    } else if (_target == MiscTarget.HitCheckpoint) {
      return "Save game at checkpoint";
    }
    // Any target without a text above falls back to its enum name.
    return _target.ToString();
  }
}
