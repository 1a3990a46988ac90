/*
 * Holds the prefab references for one range of player levels: the effects played when the hero
 * attacks, and the effects shown on targets when they are hit. Every field is serialized and
 * exposed read-only. The class does not choose an entry; callers pick the config and the index.
 */
using System;
using UnityEngine;

/// <summary>
/// The attack and hit effects of a range of player levels (PlayerLevelConfig.GetEffectConfig).
/// Arrays are indexed by combo hit or by skill level - 1.
/// </summary>
[Serializable]
public class PlayerEffectConfig
{
    /// <summary>
    /// The initializer sets the array length only for a fresh instance, such as one added in the
    /// inspector. Data already saved replaces the array with its stored length, so that length can
    /// differ from these constants.
    /// </summary>
    [SerializeField] private GameObject[] _groundAttacks = new GameObject[Configs.GroundAttackMaxLevel];
    [SerializeField] private GameObject _airAttack;
    [SerializeField] private GameObject _doubleJumpAttack;
    [SerializeField] private GameObject[] _throwAttacks = new GameObject[Configs.HoldThrowMaxLevel];
    [SerializeField] private GameObject[] _specialSkillAttacks = new GameObject[Configs.SpecialSkillMaxLevel];
    [SerializeField] private GameObject _attackDamage;
    [SerializeField] private GameObject _groundAttackLastDamage;
    /// <summary>
    /// Air attacks have two hit-effect arrays of the same initial length: one for ordinary hits and
    /// one for a combo's last hit. Ground attacks use the single AttackDamage effect and one
    /// last-hit effect instead.
    /// </summary>
    [SerializeField] private GameObject[] _airAttackDamages = new GameObject[Configs.AirAttackMaxLevel];
    [SerializeField] private GameObject[] _airAttackLastDamages = new GameObject[Configs.AirAttackMaxLevel];
    [SerializeField] private GameObject _specialSkillDamage;
    [SerializeField] private GameObject _fireBulletEffectPrefab;

    /// <summary>
    /// These getters return the stored arrays themselves, so writing into one changes the shared
    /// config.
    /// </summary>
    public GameObject[] GroundAttacks { get { return _groundAttacks; } }
    public GameObject AirAttack { get { return _airAttack; } }
    public GameObject DoubleJumpAttack { get { return _doubleJumpAttack; } }
    public GameObject[] ThrowAttacks { get { return _throwAttacks; } }
    public GameObject[] SpecialSkillAttacks { get { return _specialSkillAttacks; } }
    public GameObject AttackDamage { get { return _attackDamage; } }
    public GameObject GroundAttackLastDamage { get { return _groundAttackLastDamage; } }
    public GameObject[] AirAttackDamages { get { return _airAttackDamages; } }
    public GameObject[] AirAttackLastDamages { get { return _airAttackLastDamages; } }
    public GameObject SpecialSkillDamage { get { return _specialSkillDamage; } }
    public GameObject FireBulletEffectPrefab { get { return _fireBulletEffectPrefab; } }
}
