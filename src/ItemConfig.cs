/*
 * Singleton asset holding item tuning: per-level pickup data, single ammo and gem entries,
 * float-number timing, spawn force ranges and physics values. ItemManager builds its pools from
 * the prefabs returned by GetItemData and by the Ammo and Gem accessors. SpawnItem calls
 * ConvertCoin and GetForceRangeType, and GetForceRange turns a range type back into its
 * ForceRange. OnValidate writes each prefab's array slot into its ItemObject as level and type, so
 * an item's level comes from where its prefab sits in the array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ForceRange
{
    [MinMaxRange(0f, 15f)]
    public RangedFloat forceX;
    [MinMaxRange(0f, 15f)]
    public RangedFloat forceY;
}


public class ItemConfig : SingletonScriptableObject<ItemConfig>
{
    #region Variables

    /// <summary>
    /// Item-count limits for GetForceRangeType: up to 3 items is Small, 4 or 5 is Normal, and more
    /// is Large.
    /// </summary>
    private static readonly int SmallMax = 3;
    private static readonly int NormalMax = 5;

    #region Item properties
    [Header("Item data"), Tooltip("Value|Life Time|Prefab")]
    [SerializeField]
    private ItemData[] _manas = new ItemData[Configs.ManaMaxLevel];
    [SerializeField, Tooltip("Value|Life Time|Prefab")]
    private ItemData[] _coins = new ItemData[Configs.CoinMaxLevel];
    [Tooltip("Value|Life Time|Prefab"), SerializeField]
    private ItemData[] _hps = new ItemData[Configs.HpMaxLevel];
    #endregion

    #region Item property
    public float AirDrag { get { return _airDrag; } }
    public float GroundDrag { get { return _groundDrag; } }
    public float BounceMagnitude { get { return _bounceMagnitude; } }
    public float GravityScale { get { return _gravityScale; } }
    public float ReadyTime { get { return _readyTime; } }
    public RangedFloat FloatUpDuration { get { return _floatUpDuration; } }
    public RangedFloat FloatUpHeight { get { return _floatUpHeight; } }
    public float FloatIdleDuration { get { return _floatIdleDuration; } }
    public float FloatFadeHeight { get { return _floatFadeHeight; } }
    public float FloatFadeDuration { get { return _floatFadeDuration; } }
    #endregion

    #region Spawn range
    [Header("Float number")]
    [SerializeField, MinMaxRange(0f, 3f)]
    private RangedFloat _floatUpDuration;
    [SerializeField, MinMaxRange(0f, 4f)]
    private RangedFloat _floatUpHeight;
    [SerializeField]
    private float _floatIdleDuration;
    [SerializeField]
    private float _floatFadeHeight;
    [SerializeField]
    private float _floatFadeDuration;

    [Header("Spawn force range")]
    [SerializeField]
    private ForceRange _smallRange;
    [SerializeField]
    private ForceRange _normalRange;
    [SerializeField]
    private ForceRange _largeRange;
    #endregion

    #region Behaviour properties
    [Header("Behaviour properties"), Range(0, 20), SerializeField]
    private float _airDrag;
    [Range(0, 20), SerializeField]
    private float _groundDrag;
    [Range(0, 1), SerializeField]
    private float _bounceMagnitude;
    [SerializeField]
    private ItemData _ammo;
    [SerializeField]
    private ItemData _gem;
    [SerializeField]
    private float _gravityScale = 1;
    [SerializeField]
    private float _readyTime = 1;

    #endregion

    #endregion

    #region Public methods

    /// <summary>
    /// Enum values without a case fall back to the normal range instead of returning null.
    /// </summary>
    public ForceRange GetForceRange(ForceRangeType forceRangeType)
    {
        switch (forceRangeType)
        {
            case ForceRangeType.Small:
                return _smallRange;
            case ForceRangeType.Normal:
                return _normalRange;
            case ForceRangeType.Large:
                return _largeRange;
            default:
                return _normalRange;
        }
    }

    /// <summary>
    /// Example: numItem 4 fails 4 &lt;= 3, passes 4 &lt;= 5 and gives Normal. Zero or negative
    /// counts give Small.
    /// </summary>
    public ForceRangeType GetForceRangeType(int numItem)
    {
        if (numItem <= SmallMax)
            return ForceRangeType.Small;
        if (numItem <= NormalMax)
            return ForceRangeType.Normal;
        return ForceRangeType.Large;
    }

    #endregion

    #region Event methods

    /// <summary>
    /// Unity calls this in the editor when the asset loads or a field changes. Each call rewrites
    /// the ItemObject level and type on the prefabs, so pooled objects report the slot they came
    /// from; ItemManager.ReturnItem uses that to choose the pool.
    /// </summary>
    private void OnValidate()
    {
        UpdateItemLevelPrefab(_manas, ItemType.Mana);
        UpdateItemLevelPrefab(_hps, ItemType.Hp);
        UpdateItemLevelPrefab(_coins, ItemType.Coin);
        UpdateItemLevelPrefab(_ammo, ItemType.Gun);
        UpdateItemLevelPrefab(_gem, ItemType.Gem);
    }

    #endregion

    #region Getter/Setter
    public ItemData Ammo { get { return _ammo; } }
    public ItemData Gem { get { return _gem; } }

    /// <summary>
    /// Gun and Gem ignore level. Other types resolve level through Configs.GetItemLevel, which
    /// receives the default -1 unchanged, then shift from a 1-based level to an array index. Types
    /// without a case return null.
    /// </summary>
    public ItemData GetItemData(ItemType type, int level = -1)
    {
        if (type == ItemType.Gun)
            return _ammo;
        if (type == ItemType.Gem)
            return _gem;
        level = Configs.GetItemLevel(type, level);
        var lv = level - 1;
        switch (type)
        {
            case ItemType.Mana:
                return _manas[lv];
            case ItemType.Hp:
                return _hps[lv];
            case ItemType.Coin:
                return _coins[lv];
        }
        return null;
    }

    public int GetCoinValue(int level)
    {
        return _coins.Get(level - 1).Value;
    }

    /// <summary>
    /// Regroups count coins of one level into higher denominations by total value, largest level
    /// first. Returns null when level is already the top level, or when the total is worth less
    /// than one coin of the next level; callers then keep the original coins. Example with coin
    /// values 1, 5 and 10 for levels 1 to 3 and 23 level-1 coins: the total is 23, level 3 takes 2
    /// coins (20), level 2 is skipped because 3 &lt; 5, and the remaining 3 goes to level 1, giving
    /// (3,2),(1,3).
    /// </summary>
    public List<LevelCount> ConvertCoin(int level, int count)
    {
        int maxLevel = Configs.CoinMaxLevel;
        if (level >= maxLevel)
            return null;
        int total = GetCoinValue(level) * count;
        if (total < GetCoinValue(level + 1))
            return null;
        List<LevelCount> levels = new List<LevelCount>();
        // The loop stops above level 1, so any value left after the greedy passes lands in the
        // single level-1 entry appended below.
        for (int i = maxLevel; i > 1; i--)
        {
            int value = GetCoinValue(i);
            if (total >= value)
            {
                int c = total / value;
                levels.Add(new LevelCount(i, c));
                total -= c * value;
                // Returns early when the total divides out exactly, so no zero-count level-1 entry
                // is added.
                if (total == 0)
                    return levels;
            }
        }
        levels.Add(new LevelCount(1, total));
        return levels;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Slot i must hold a level i + 1 prefab, and a mismatched level or type on its ItemObject is
    /// overwritten. Null prefabs and prefabs without an ItemObject are skipped.
    /// </summary>
    private void UpdateItemLevelPrefab(ItemData[] itemData, ItemType itemType)
    {
        for (int i = 0; i < itemData.Length; i++)
        {
            if (itemData[i].Prefab != null)
            {
                ItemObject itemObject = itemData[i].Prefab.GetComponent<ItemObject>();
                if (itemObject != null)
                {
                    if (itemObject.Level != i + 1 || itemObject.ItemType != itemType)
                    {
                        itemObject.Level = i + 1;
                        itemObject.ItemType = itemType;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Single-slot items always use level 1. The level is reset only when the stored type differs.
    /// </summary>
    private void UpdateItemLevelPrefab(ItemData itemData, ItemType itemType)
    {
        if (itemData.Prefab != null)
        {
            ItemObject itemObject = itemData.Prefab.GetComponent<ItemObject>();
            if (itemObject != null)
            {
                if (itemObject.ItemType != itemType)
                {
                    itemObject.Level = 1;
                    itemObject.ItemType = itemType;
                }
            }
        }
    }
    #endregion
}
