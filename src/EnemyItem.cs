/*
 * Serializable record of an item type, level and count, set only through its constructors and read
 * through getters. The parameterless constructor makes one level-1 Coin.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyItem
{
    [SerializeField]
    private ItemType _type;

    [SerializeField]
    private int _level;

    [SerializeField]
    private int _count;

    public EnemyItem()
    {
        _type = ItemType.Coin;
        _level = 1;
        _count = 1;
    }

    public EnemyItem(ItemType type, int level, int count)
    {
        _type = type;
        _level = level;
        _count = count;
    }

    public ItemType Type
    {
        get { return _type; }
    }

    public int Level
    {
        get { return _level; }
    }

    public int Count
    {
        get { return _count; }
    }

    public override string ToString()
    {
        // An entry of type None, or with level or count below 1, prints as "None". For example,
        // level 0 with count 5 still gives "None".
        if (_type == ItemType.None || _level < 1 || _count < 1)
        {
            return "None";
        }

        // Only types whose HasLevel() is true get a level suffix. Count 3 at level 2 prints as "3
        // {type}Lv2", and other types print as "3 {type}".
        if (_type.HasLevel())
        {
            return string.Format("{0} {1}Lv{2}", _count, _type, _level);
        }
        else
        {
            return string.Format("{0} {1}", _count, _type);
        }
    }
}
