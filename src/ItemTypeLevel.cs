/*
 * Serializable type-and-level pair used as an Inspector field; the parameterless constructor
 * defaults it to a level 1 coin.
 */
using System;
using UnityEngine;


[Serializable]
public class ItemTypeLevel
{
    [SerializeField]
    private ItemType _type;
    [SerializeField]
    private int _level;

    public ItemTypeLevel()
    {
        _type = ItemType.Coin;
        _level = 1;
    }

    public ItemTypeLevel(ItemType type, int level)
    {
        _type = type;
        _level = level;
    }

    public ItemType Type { get { return _type; } }
    public int Level { get { return _level; } }

    /// <summary>
    /// Example: type Coin at level 2 prints "Coin Lv2" when Coin.HasLevel() is true, and just
    /// "Coin" otherwise. None, or any level below 1, prints "None".
    /// </summary>
    public override string ToString()
    {
        if (_type == ItemType.None || _level < 1)
            return "None";
        if (_type.HasLevel())
            return string.Format("{0} Lv{1}", _type, _level);
        return _type.ToString();
    }
}
