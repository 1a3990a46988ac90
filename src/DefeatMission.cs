/*
 * Counts enemy deaths for one defeat target: it listens to EnemyDied while unfinished and adds one
 * for each dead enemy whose type matches the type mapped from the target.
 */
using UnityEngine;

public class DefeatMission : Mission {
  private DefeatTarget _target;
  private EnemyType _enemyType;
  public void Construct(DefeatTarget target, int total, int count, MissionLevel level) {
    _target = target;
    _enemyType = target.ToEnemyType();
    Construct(total, count, level);
  }

  public override MissionAction Action {
    get { return MissionAction.Defeat; }
  }

  public override int TargetId {
    get { return (int)_target; }
  }

  protected override void AddEventListener() {
    Messenger.AddListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
  }

  protected override void RemoveEventListener() {
    Messenger.RemoveListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
  }

  public override string GetDescription() {
    return string.Format("Defeat {0} {1}", _total, _target.GetName(_total));
  }

  private void OnEnemyDied(Enemy enemy) {
    // Deaths of any other enemy type are ignored and leave Count unchanged.
    if (enemy.EnemyType == _enemyType) {
      Count++;
    }
  }
}
