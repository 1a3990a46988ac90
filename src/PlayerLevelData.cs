using System;
using UnityEngine;

/// <summary>
/// The hero's stats at one player level; Exp is the stars needed to reach it from the level below,
/// Bonus the coins paid on reaching it.
/// </summary>
[Serializable]
public class PlayerLevelData
{
    [SerializeField] private int _damage;
    [SerializeField] private int _hp;
    [SerializeField] private int _mana;
    [SerializeField] private int _exp;
    [SerializeField] private int _weight;
    [SerializeField] private int _bonus;
    /// <summary>
    /// Which of PlayerLevelConfig's effect configs this level uses.
    /// </summary>
    [SerializeField] private int _effectIndex;

    public int Damage { get { return _damage; } }
    public int Hp { get { return _hp; } }
    public int Mana { get { return _mana; } }
    public int Exp { get { return _exp; } }
    public int Weight { get { return _weight; } }
    public int Bonus { get { return _bonus; } }
    public int EffectIndex { get { return _effectIndex; } }
}
