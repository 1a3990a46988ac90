using System;
using UnityEngine;

/// <summary>
/// The hero's attack tables, part of PlayerConfig: guns by shooting level, the melee hits of the
/// combo, skill mana and the slide of a thrown enemy.
/// </summary>
[Serializable]
public class AttackDataConfig
{
    /// <summary>
    /// Shooting levels 1 and up; level 0 has no gun.
    /// </summary>
    [SerializeField] private GunData[] _gunDatas;
    /// <summary>
    /// Hits 1 to 5 of the combo; a ground attack level uses as many as Configs allows it.
    /// </summary>
    [SerializeField] private AttackData[] _hits;
    /// <summary>
    /// Mana of the special skill, by skill level from 1.
    /// </summary>
    [SerializeField] private int[] _specialSkillManas;
    /// <summary>
    /// Slide of a thrown enemy after it lands, by hold-throw level from 0.
    /// </summary>
    [SerializeField] private float[] _throwFallSlideDistances;

    /// <summary>
    /// Null for level 0 and past the last gun.
    /// </summary>
    public GunData GetGunData(int level)
    {
        return level > 0 && level <= _gunDatas.Length ? _gunDatas[level - 1] : null;
    }

    public AttackData[] GetAttackDatas(int level)
    {
        AttackData[] datas = new AttackData[Configs.GetGroundAttackMaxHit(level)];
        Array.Copy(_hits, datas, datas.Length);
        return datas;
    }

    public AttackData Hit1() { return _hits[0]; }
    public AttackData Hit2() { return _hits[1]; }
    public AttackData Hit3() { return _hits[2]; }
    public AttackData Hit4() { return _hits[3]; }
    public AttackData Hit5() { return _hits[4]; }

    public int GetManaUseSpecialSkill(int level)
    {
        return _specialSkillManas[Mathf.Clamp(level - 1, 0, _specialSkillManas.Length - 1)];
    }

    /// <summary>
    /// A negative level means the current hold-throw level.
    /// </summary>
    public float GetThrowFallSlideDistance(int level)
    {
        if (level < 0)
        {
            level = GamePrefs.HoldThrowLevel;
        }
        return _throwFallSlideDistances[Mathf.Clamp(level, 0, _throwFallSlideDistances.Length - 1)];
    }
}
