using System;
using UnityEngine;

/// <summary>
/// Damage factors (of the player's damage, PCInfo.Damage) and forces of the hero's attacks by
/// skill level. Levels past a table read its last entry.
/// </summary>
public class PlayerBulletConfig : SingletonScriptableObject<PlayerBulletConfig>
{
    /// <summary>
    /// The hits of one level's combo.
    /// </summary>
    [Serializable]
    public class LevelBullets
    {
        [SerializeField] private BulletData[] _bullets;

        public BulletData[] Bullets { get { return _bullets; } }
    }

    /// <summary>
    /// Ground and air attack levels from 1, one entry per hit.
    /// </summary>
    [SerializeField] private LevelBullets[] _groundAttacks;
    [SerializeField] private LevelBullets[] _airAttacks;
    /// <summary>
    /// Skill levels from 0.
    /// </summary>
    [SerializeField] private BulletData[] _specialSkills;
    [SerializeField] private BulletData[] _doubleJumps;
    /// <summary>
    /// Hold-throw levels from 0: the hit of the thrown enemy, and of the enemies it flies into.
    /// </summary>
    [SerializeField] private BulletData[] _holdThrows;
    [SerializeField] private BulletData[] _holdThrowBullets;
    /// <summary>
    /// Damage range of the blast around the revived hero.
    /// </summary>
    [SerializeField] private int _reviveMinDamage;
    [SerializeField] private int _reviveMaxDamage;

    public BulletData[] GetGroundAttackData(int level)
    {
        return Get(_groundAttacks, level - 1).Bullets;
    }

    public BulletData[] GetAirAttackData(int level)
    {
        return Get(_airAttacks, level - 1).Bullets;
    }

    public int GetDamage(PlayerBulletType type, int level)
    {
        BulletData[] datas = type == PlayerBulletType.SpecialSkill ? _specialSkills : type == PlayerBulletType.HoldAndThrow ? _holdThrows : _doubleJumps;
        return Get(datas, level).GetDamage(PCInfo.Damage);
    }

    /// <summary>
    /// At the current hold-throw level.
    /// </summary>
    public void GetHoldThrowDamage(out int damage, out int force, out int bulletDamage, out int bulletForce)
    {
        int level = GamePrefs.HoldThrowLevel;
        BulletData data = Get(_holdThrows, level);
        damage = data.GetDamage(PCInfo.Damage);
        force = data.Force;
        data = Get(_holdThrowBullets, level);
        bulletDamage = data.GetDamage(PCInfo.Damage);
        bulletForce = data.Force;
    }

    public void GetReviveBullet(out int min, out int max)
    {
        min = _reviveMinDamage;
        max = _reviveMaxDamage;
    }

    private static T Get<T>(T[] datas, int index)
    {
        return datas[Mathf.Clamp(index, 0, datas.Length - 1)];
    }
}
