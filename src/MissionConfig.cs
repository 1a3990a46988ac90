/*
 * Asset-backed singleton that holds the starting and general mission pools, the per-level rewards,
 * the coin price of replacing a mission and the chest settings, exposing each through a read-only
 * getter.
 */
using UnityEngine;

public class MissionConfig : SingletonScriptableObject<MissionConfig> {
  public MissionData[] StartMissions {
    get { return _startMissions; }
  }

  public MissionData[] Missions {
    get { return _missions; }
  }

  public MissionRewardData GetReward(MissionLevel level) {
    // Indexes the rewards array by the level's integer value; the array is created with one slot
    // per MissionLevel member.
    return _rewards.Get((int)level);
  }

  public int ReplaceCoin {
    get { return _replaceCoin; }
  }

  public float ChestUnlockTime {
    get { return _chestUnlockTime; }
  }

  public int ChestKey {
    get { return _chestKey; }
  }

  /// <summary>
  /// What a mission chest holds, paid when it opens.
  /// </summary>
  public ChestItem[] ChestItems {
    get { return _chestItems; }
  }

  [SerializeField] private MissionData[] _startMissions;
  [SerializeField] private MissionData[] _missions;
  [Header("Reward")]
  [Tooltip("Key|Coin|Gem to finish")]
  [SerializeField] private MissionRewardData[] _rewards = new MissionRewardData[Mission.LevelCount];
  /// <summary>
  /// Default coin price shown on the replace button and charged for a swap.
  /// </summary>
  [SerializeField] private int _replaceCoin = 100;
  [Header("Chest")]
  [Time("Unlock Time")]
  [SerializeField] private float _chestUnlockTime = 86400f;
  [InspectorName("Key")]
  [SerializeField] private int _chestKey = 5;
  [SerializeField] private ChestItem[] _chestItems;
}
