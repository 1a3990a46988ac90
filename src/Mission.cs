/*
 * Base of all mission kinds. It holds a total and a clamped count, raises MissionProgressChanged
 * on each real change, and unsubscribes through OnCompleted once the count reaches the total.
 * Subclasses pick their target, subscribe in AddEventListener, and advance Count from events or
 * from the virtual hooks that outside code calls on each mission. Missions are built from config
 * data with Create or from a saved string with Deserialize, and Sync merges a local and a cloud
 * save of one mission.
 */
using UnityEngine;

public abstract class Mission {
  /// <summary>
  /// Number of members in each target and level enum, read once when the type loads.
  /// </summary>
  public static readonly int DefeatCount = Helper.GetEnumCount<DefeatTarget>();
  public static readonly int CollectionCount = Helper.GetEnumCount<CollectionTarget>();
  public static readonly int SkillCount = Helper.GetEnumCount<SkillTarget>();
  public static readonly int DiscoveryCount = Helper.GetEnumCount<DiscoveryTarget>();
  public static readonly int MiscCount = Helper.GetEnumCount<MiscTarget>();
  public static readonly int LevelCount = Helper.GetEnumCount<MissionLevel>();

  public int Id { get; private set; }

  public abstract MissionAction Action { get; }

  public abstract int TargetId { get; }

  //============
  // Progress
  //============
  public int Total { get { return _total; } }

  public int Count {
    get { return _count; }
    protected set {
      // Clamping keeps the value at the total after completion, so the broadcast and OnCompleted
      // fire only on the step that reaches it.
      int count = Mathf.Clamp(value, 0, _total);
      if (_count != count) {
        _count = count;
        Messenger.Broadcast<Mission>(EventID.MissionProgressChanged, this);
        if (IsCompleted) {
          OnCompleted();
        }
      }
    }
  }

  public MissionLevel Level {
    get { return _level; }
  }

  public bool IsCompleted {
    get { return _count >= _total; }
  }

  protected void Construct(int total, int count, MissionLevel level) {
    // A total of zero or below becomes 1, so a total of 0 with a count of 5 starts at 1/1, already
    // completed, and never subscribes.
    _total = Mathf.Max(total, 1);
    _count = Mathf.Clamp(count, 0, _total);
    _level = level;
    if (!IsCompleted) {
      AddEventListener();
    }
  }

  protected virtual void OnCompleted() {
    RemoveEventListener();
  }

  public void ForceComplete() {
    // Goes through the setter, so the progress broadcast and OnCompleted run just as for normal
    // progress; on a mission that is already complete nothing happens.
    Count = _total;
  }

  protected virtual void AddEventListener() {
  }

  protected virtual void RemoveEventListener() {
  }

  public abstract string GetDescription();

  //==================
  // Data Listener
  //==================
  public virtual void OnPlayerAttack(SkillTarget target) {
  }

  public virtual void OnDiscover(DiscoveryTarget target) {
  }

  public virtual void OnRateGame() {
  }

  public virtual void OnLikeFacebook() {
  }

  public virtual void OnGetDailyReward() {
  }

  public virtual void OnUpgradeSkill() {
  }

  public virtual void OnUseBooster() {
  }

  public virtual void OnHitCheckpoint() {
  }

  //==============
  // Serialize
  //==============
  public string Serialize() {
    // Compact form with short keys: a action, b target, c total, d count, e level. Sync depends on
    // the ",d:" layout.
    return string.Format(
      "[id:{0},a:{1},b:{2},c:{3},d:{4},e:{5}]",
      Id, (int)Action, TargetId, _total, _count, (int)_level);
  }

  public static Mission Deserialize(string json) {
    // Missing keys fall back to defaults: action, target and level 0, total 1 and count 0.
    KeyValueList list = JsonHelper.GetKeyValues(json);
    MissionAction action = (MissionAction)list.GetInt("a", 0);
    int target = list.GetInt("b", 0);
    int total = list.GetInt("c", 1);
    int count = list.GetInt("d", 0);
    MissionLevel level = (MissionLevel)list.GetInt("e", 0);
    // An action that matches no branch leaves the result null, and then no id is read.
    Mission mission = null;
    if (action == MissionAction.Defeat) {
      var m = new DefeatMission();
      m.Construct(target.ToDefeatTarget(), total, count, level);
      mission = m;
    } else if (action == MissionAction.Collect) {
      var m = new CollectionMission();
      m.Construct(target.ToCollectionTarget(), total, count, level);
      mission = m;
    } else if (action == MissionAction.Skill) {
      var m = new SkillMission();
      m.Construct(target.ToSkillTarget(), total, count, level);
      mission = m;
    } else if (action == MissionAction.Discover) {
      var m = new DiscoveryMission();
      m.Construct(target.ToDiscoveryTarget(), total, count, level);
      mission = m;
    } else if (action == MissionAction.Misc) {
      var m = new MiscMission();
      m.Construct(target.ToMiscTarget(), total, count, level);
      mission = m;
    }

    if (mission != null) {
      mission.Id = list.GetInt("id", 0);
    }

    return mission;
  }

  //===============================
  // Create from config data list
  //===============================
  public static Mission Create(MissionData data) {
    MissionAction action = data.Action;
    int total = data.Count;
    // Missions built from config always start with zero progress.
    int count = 0;
    MissionLevel level = data.Level;
    Mission mission = null;
    if (action == MissionAction.Defeat) {
      var m = new DefeatMission();
      m.Construct(data.DefeatTarget, total, count, level);
      mission = m;
    } else if (action == MissionAction.Collect) {
      var m = new CollectionMission();
      m.Construct(data.CollectionTarget, total, count, level);
      mission = m;
    } else if (action == MissionAction.Skill) {
      var m = new SkillMission();
      m.Construct(data.SkillTarget, total, count, level);
      mission = m;
    } else if (action == MissionAction.Discover) {
      var m = new DiscoveryMission();
      m.Construct(data.DiscoveryTarget, total, count, level);
      mission = m;
    } else if (action == MissionAction.Misc) {
      var m = new MiscMission();
      m.Construct(data.MiscTarget, total, count, level);
      mission = m;
    }

    if (mission != null) {
      // Random.Range with int bounds excludes the upper bound, so ids run from 1 to 999.
      mission.Id = UnityEngine.Random.Range(1, 1000);
    }

    return mission;
  }

  public override string ToString() {
    MissionAction action = Action;
    int target = TargetId;
    
    string f = "{0} {1}: {2}/{3} ({4})";
    // Misc missions have their own wording, and the rate and like missions show no progress
    // numbers.
    if (action == MissionAction.Misc) {
      MiscTarget m = target.ToMiscTarget();
      if (m == MiscTarget.RateGame) {
        return "Rate us";
      } else if (m == MiscTarget.LikeFacebook) {
        return "Like us";
      } else if (m == MiscTarget.GetDailyReward) {
        return string.Format(f, "Get", "daily reward", _count, _total, Id);
      } else if (m == MiscTarget.UpgradeSkill) {
        return string.Format(f, "Upgrade", "skill", _count, _total, Id);
      } else if (m == MiscTarget.UseBooster) {
        return string.Format(f, "Use", "booster", _count, _total, Id);
      } else if (m == MiscTarget.HitCheckpoint) {
        return string.Format(f, "Hit", "checkpoint", _count, _total, Id);
      }
      return m.ToString();
    }
    string name = null;
    if (action == MissionAction.Defeat) {
      name = target.ToDefeatTarget().ToString();
    } else if (action == MissionAction.Collect) {
      name = target.ToCollectionTarget().ToString();
    } else if (action == MissionAction.Skill) {
      name = target.ToSkillTarget().ToString();
    } else if (action == MissionAction.Discover) {
      name = target.ToDiscoveryTarget().ToString();
    }
    return string.Format(f, action, name, _count, _total, Id);
  }

  //================
  // Sync Snapshot
  //================
  public static string Sync(string localJson, string cloudJson, bool localLatest) {
    // Two snapshots are merged only when they belong to the same mission; otherwise the newer one
    // is returned whole.
    int localId = JsonHelper.GetInt(localJson, "id");
    int cloudId = JsonHelper.GetInt(cloudJson, "id");
    if (localId == cloudId) {
      int localCount = JsonHelper.GetInt(localJson, "d");
      int cloudCount = JsonHelper.GetInt(cloudJson, "d");
      if (localCount != cloudCount) {
        // Keeps the newer snapshot and splices the larger count into its d field. For example,
        // with local [id:5,a:1,b:2,c:10,d:3,e:0], cloud d:7 and localLatest true, from points at
        // ",d:", the prefix ends just after it, 7 is inserted, and the rest resumes at ",e:",
        // giving d:7.
        string json = localLatest ? localJson : cloudJson;
        int max = Mathf.Max(localCount, cloudCount);
        int from = json.IndexOf(",d:");
        int to = json.IndexOf(",", from + 1);
        return string.Format("{0}{1}{2}", json.Substring(0, from + 3), max, json.Substring(to));
      }
    }
    return localLatest ? localJson : cloudJson;
  }

  /// <summary>
  /// Construct and the Count setter keep these within 1 ≤ total and 0 ≤ count ≤ total.
  /// </summary>
  protected int _total;
  protected int _count;
  protected MissionLevel _level;
}
