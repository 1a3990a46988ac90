/*
 * Serializable config entry for one mission: its action, a raw integer target, the required count
 * and the level. The target is stored once as an int and read back through whichever typed
 * property fits the action, so the same field can hold a defeat, collection, skill, discovery or
 * misc target. IsUnlocked decides from the player's furthest zone and stage, or from the player's
 * ability flags, whether the mission can be offered yet.
 */
using UnityEngine;

[System.Serializable]
public class MissionData {
  public MissionData(MissionAction action, int target, int count, MissionLevel level) {
    _action = action;
    _target = target;
    _count = count;
    _level = level;
  }

  public MissionAction Action { get { return _action; } }

  /// <summary>
  /// Each of these casts the same int without checking the action, so only the one matching Action
  /// gives a meaningful value.
  /// </summary>
  public DefeatTarget DefeatTarget { get { return (DefeatTarget)_target; } }

  public CollectionTarget CollectionTarget { get { return (CollectionTarget)_target; } }

  public SkillTarget SkillTarget { get { return (SkillTarget)_target; } }

  public DiscoveryTarget DiscoveryTarget { get { return (DiscoveryTarget)_target; } }

  public MiscTarget MiscTarget { get { return (MiscTarget)_target; } }

  public int Count { get { return _count; } }

  public MissionLevel Level { get { return _level; } }

  /// <summary>
  /// Returns true only for the combinations listed below; any action or target that matches no
  /// branch ends at the final false.
  /// </summary>
  public bool IsUnlocked() {
    if (_action == MissionAction.Defeat) {
      DefeatTarget target = DefeatTarget;
      // Monkey is available from the start.
      if (target == DefeatTarget.Monkey) {
        return true;
      } else if (target == DefeatTarget.Puss) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        // Puss needs zone 3 stage 2, or any later zone.
        return IsEqualOrGreaterThan(zone, stage, 3, 2);
      } else if (target == DefeatTarget.Fox) {
        return false;
      } else if (target == DefeatTarget.RedBull) {
        return false;
      } else if (target == DefeatTarget.Bird) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        // Bird needs zone 2 stage 1, so reaching zone 2 at all is enough.
        return IsEqualOrGreaterThan(zone, stage, 2, 1);
      } else if (target == DefeatTarget.Rhino) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        // Requires reaching Configs.MaxStage in zone 1, or any later zone.
        return IsEqualOrGreaterThan(zone, stage, 1, Configs.MaxStage);
      } else if (target == DefeatTarget.Gorilla) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        return IsEqualOrGreaterThan(zone, stage, 2, Configs.MaxStage);
      } else if (target == DefeatTarget.Cat) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        return IsEqualOrGreaterThan(zone, stage, 3, Configs.MaxStage);
      } else if (target == DefeatTarget.RhinoKnight) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        return IsEqualOrGreaterThan(zone, stage, 4, Configs.MaxStage);
      } else if (target == DefeatTarget.Snail) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        return IsEqualOrGreaterThan(zone, stage, 1, 6);
      } else if (target == DefeatTarget.Worm) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        return IsEqualOrGreaterThan(zone, stage, 1, 6);
      } else if (target == DefeatTarget.Egg) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        return IsEqualOrGreaterThan(zone, stage, 1, 3);
      } else if (target == DefeatTarget.Chicken) {
        int zone = StageDataManager.MaxZone;
        int stage = StageDataManager.MaxStage;
        return IsEqualOrGreaterThan(zone, stage, 3, 3);
      }
    } else if (_action == MissionAction.Collect) {
      CollectionTarget target = CollectionTarget;
      if (target == CollectionTarget.Hp) {
        return true;
      } else if (target == CollectionTarget.Star) {
        return true;
      } else if (target == CollectionTarget.Gem) {
        return true;
      } else if (target == CollectionTarget.Mana) {
        // The Mana and Gun targets follow the player's special-skill and shooting availability
        // rather than stage progress.
        return Player.SpecialSkillAvailable;
      } else if (target == CollectionTarget.Gun) {
        return Player.ShootingAvailable;
      }
    } else if (_action == MissionAction.Skill) {
      SkillTarget target = SkillTarget;
      if (target == SkillTarget.AirAttackDoubleHit) {
        return false;
      } else if (target == SkillTarget.DoubleJumpAttack) {
        return Player.DoubleJumpAttackAvailable;
      } else if (target == SkillTarget.HoldThrow) {
        return Player.HoldThrowAvailable;
      } else if (target == SkillTarget.SpecialSkill) {
        return Player.SpecialSkillAvailable;
      } else if (target == SkillTarget.Shoot) {
        return Player.ShootingAvailable;
      }
    } else if (_action == MissionAction.Discover) {
      DiscoveryTarget target = DiscoveryTarget;
      int zone = StageDataManager.MaxZone;
      int stage = StageDataManager.MaxStage;
      if (target == DiscoveryTarget.SecretArea) {
        return IsEqualOrGreaterThan(zone, stage, 1, 2);
      } else if (target == DiscoveryTarget.SecretItem) {
        return false;
      }
    } else if (_action == MissionAction.Misc) {
      MiscTarget target = MiscTarget;
      int zone = StageDataManager.MaxZone;
      int stage = StageDataManager.MaxStage;
      if (target == MiscTarget.RateGame) {
        // Rate and like missions appear from zone 1 stage 3.
        return IsEqualOrGreaterThan(zone, stage, 1, 3);
      } else if (target == MiscTarget.LikeFacebook) {
        return IsEqualOrGreaterThan(zone, stage, 1, 3);
      } else if (target == MiscTarget.GetDailyReward) {
        return true;
      } else if (target == MiscTarget.UpgradeSkill) {
        return true;
      } else if (target == MiscTarget.UseBooster) {
        return true;
      } else if (target == MiscTarget.HitCheckpoint) {
        return IsEqualOrGreaterThan(zone, stage, 1, 2);
      }
    }
    return false;
  }

  /// <summary>
  /// Compares raw integers, so an entry can be matched against a Mission's Action and TargetId
  /// without casting.
  /// </summary>
  public bool IsSame(int action, int target) {
    return (int)_action == action && _target == target;
  }

  /// <summary>
  /// Compares the zone first and the stage only within the same zone: max 3/1 against min 3/2 gives
  /// false, max 4/1 against 3/2 gives true, and max 2/9 against 3/2 gives false.
  /// </summary>
  private bool IsEqualOrGreaterThan(int maxZone, int maxStage, int minZone, int minStage) {
    if (maxZone == minZone) {
      return maxStage >= minStage;
    } else {
      return maxZone > minZone;
    }
  }

  [SerializeField] private MissionAction _action;
  /// <summary>
  /// Read through the typed properties according to _action.
  /// </summary>
  [SerializeField] private int _target;
  /// <summary>
  /// Passed to Mission.Create as the mission total.
  /// </summary>
  [SerializeField] private int _count;
  [SerializeField] private MissionLevel _level;
}
