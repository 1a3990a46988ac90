/*
 * Tracks a discovery target with no event subscription, so progress comes only from outside calls
 * to OnDiscover, which add one when the target matches.
 */
using UnityEngine;

public class DiscoveryMission : Mission {
  private DiscoveryTarget _target;
  public void Construct(DiscoveryTarget target, int total, int count, MissionLevel level) {
    _target = target;
    Construct(total, count, level);
  }

  public override MissionAction Action {
    get { return MissionAction.Discover; }
  }

  public override int TargetId {
    get { return (int)_target; }
  }

  public override void OnDiscover(DiscoveryTarget target) {
    if (_target == target) {
      Count++;
    }
  }

  public override string GetDescription() {
    // The total is at least 1 after Construct, so a total of 1 reads "time" and anything larger
    // reads "times".
    return string.Format(
      "Discover {0} {1} {2}", _target.GetName(), _total, _total > 1 ? "times" : "time");
  }
}
