using UnityEngine;

/// <summary>
/// The player's state saved at a checkpoint, kept in the save as "[z:1,s:2,i:1,...]". Counts of
/// -1 mean the booster was not in use.
/// </summary>
public class CheckpointData
{
    int _zone;
    int _stage;
    int _checkpointIndex;
    int _checkpointStar;
    int _hpPercent;
    int _manaPercent;
    int _ammoPercent;
    int _shieldCount;
    int _extraManaCount;
    bool _boosterDamage;
    bool _watchAdsGem;

    public CheckpointData(int zone, int stage, int checkpointIndex, int checkpointStar, int hpPercent, int manaPercent, int ammoPercent,
        int shieldCount, int extraManaCount, bool boosterDamage)
    {
        _zone = zone;
        _stage = stage;
        _checkpointIndex = checkpointIndex;
        _checkpointStar = checkpointStar;
        _hpPercent = hpPercent;
        _manaPercent = manaPercent;
        _ammoPercent = ammoPercent;
        _shieldCount = shieldCount;
        _extraManaCount = extraManaCount;
        _boosterDamage = boosterDamage;
    }

    public int Zone { get { return _zone; } }
    public int Stage { get { return _stage; } }
    /// <summary>
    /// Counts from 1; play resumes in area CheckpointIndex - 1.
    /// </summary>
    public int CheckpointIndex { get { return _checkpointIndex; } }
    /// <summary>
    /// StarFlag bits collected when the checkpoint was reached.
    /// </summary>
    public int CheckpointStar { get { return _checkpointStar; } }
    public int HpPercent { get { return _hpPercent; } }
    public int ManaPercent { get { return _manaPercent; } }
    public int ShieldCount { get { return _shieldCount; } }
    public int ExtraManaCount { get { return _extraManaCount; } }
    public bool BoosterDamage { get { return _boosterDamage; } }

    /// <summary>
    /// Set once the gem video of the in-game shop was watched since this checkpoint; the change
    /// is saved at once.
    /// </summary>
    public bool WatchAdsGem
    {
        get { return _watchAdsGem; }
        set
        {
            _watchAdsGem = value;
            GamePrefs.CheckpointJson = Serialize();
        }
    }

    /// <summary>
    /// Percent of total, rounded up so a living player never comes back with 0.
    /// </summary>
    public static int GetPercent(int value, int total)
    {
        return total > 0 ? Mathf.CeilToInt(100f * value / total) : 0;
    }

    static int FromPercent(int percent, int total)
    {
        return Mathf.CeilToInt(total * percent / 100f);
    }

    public int GetHP(int total)
    {
        return FromPercent(_hpPercent, total);
    }

    public int GetMana(int total)
    {
        return FromPercent(_manaPercent, total);
    }

    public int GetAmmo(int total)
    {
        return FromPercent(_ammoPercent, total);
    }

    public string Serialize()
    {
        return string.Format("[z:{0},s:{1},i:{2},st:{3},hp:{4},mp:{5},am:{6},sh:{7},em:{8},bd:{9},ag:{10}]",
            _zone, _stage, _checkpointIndex, _checkpointStar, _hpPercent, _manaPercent, _ammoPercent,
            _shieldCount, _extraManaCount, _boosterDamage ? 1 : 0, _watchAdsGem ? 1 : 0);
    }

    /// <summary>
    /// Returns null for an empty text.
    /// </summary>
    public static CheckpointData Deserialize(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        KeyValueList list = JsonHelper.GetKeyValues(json);
        var data = new CheckpointData(list.GetInt("z", 0), list.GetInt("s", 0), list.GetInt("i", 1), list.GetInt("st", 0),
            list.GetInt("hp", 100), list.GetInt("mp", 100), list.GetInt("am", 100), list.GetInt("sh", -1), list.GetInt("em", -1),
            list.GetInt("bd", 0) != 0);
        data._watchAdsGem = list.GetInt("ag", 0) != 0;
        return data;
    }
}
