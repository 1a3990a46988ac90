/*
 * Serializable drop entry of item type, level and count, defaulting to one level-1 coin.
 */
using System;
using UnityEngine;

[Serializable]
public class ChestItem
{
    [SerializeField] private ItemType _type; public ItemType Type { get { return _type; } }
    [SerializeField] private int _level; public int Level { get { return _level; } }
    [SerializeField] private int _count; public int Count { get { return _count; } }

    public ChestItem()
    {
        _type = ItemType.Coin;
        _level = 1;
        _count = 1;
    }
}
