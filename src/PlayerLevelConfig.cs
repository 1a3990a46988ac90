using UnityEngine;

/// <summary>
/// The player level table (levels 1 to Configs.PlayerMaxLevel) and the effect configs the levels
/// share. Levels outside the table read its nearest end.
/// </summary>
public class PlayerLevelConfig : SingletonScriptableObject<PlayerLevelConfig>
{
    [SerializeField] private PlayerLevelData[] _levelDatas;
    [SerializeField] private PlayerEffectConfig[] _effectConfigs;

    /// <summary>
    /// The data of the current player level.
    /// </summary>
    public PlayerLevelData LevelData { get { return GetLevelData(GamePrefs.PlayerLevel); } }

    public PlayerLevelData GetLevelData(int level)
    {
        return _levelDatas[Mathf.Clamp(level, 1, _levelDatas.Length) - 1];
    }

    public PlayerEffectConfig GetEffectConfig(int level)
    {
        return _effectConfigs[GetLevelData(level).EffectIndex];
    }

    /// <summary>
    /// Coins paid on reaching the level.
    /// </summary>
    public int GetBonus(int level)
    {
        return GetLevelData(level).Bonus;
    }
}
