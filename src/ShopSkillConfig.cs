/*
 * Holds per-level shop data for six skills and looks it up from the player's saved levels.
 * GetSkillData returns the entry for the current level, GetBuyData the price of the next level,
 * and GetNewSkillUnlock the icon of a skill whose first level unlocks at a given level. Levels are
 * 1-based and clamped into each array, so out-of-range levels fall back to the first or last
 * entry. The file also defines the per-level entry and the six-stat costume bonus built from
 * strings.
 */
using Assets.Scripts.Manager;
using Assets.Scripts.Utils;
using Stores;
using System;
using UnityEngine;

public class ShopSkillConfig : ScriptableObject
{
    public const int NumFrame = 6;

    [Header("Skill Data")]
    [SerializeField]
    private ShopSkillData[] _groundAttacks = new ShopSkillData[Configs.GroundAttackMaxLevel];
    [SerializeField]
    private ShopSkillData[] _airAttacks = new ShopSkillData[Configs.AirAttackMaxLevel];
    [SerializeField]
    private ShopSkillData[] _doubleJumps = new ShopSkillData[Configs.DoubleJumpMaxLevel];
    [SerializeField]
    private ShopSkillData[] _specialSkills = new ShopSkillData[Configs.SpecialSkillMaxLevel];
    [SerializeField]
    private ShopSkillData[] _holdThrows = new ShopSkillData[Configs.HoldThrowMaxLevel];
    [SerializeField]
    private ShopSkillData[] _shootings = new ShopSkillData[Configs.ShootingAttackMaxLevel];

    private ShopSkillData GetSkillData(ShopSkillData[] datas, int level)
    {
        // Level 1 maps to index 0, and level 0 or below also gives index 0; with 5 entries, level
        // 7 gives index 4. An empty array throws.
        return datas[Mathf.Clamp(level - 1, 0, datas.Length - 1)];
    }

    public Sprite GetNewSkillUnlock(int level)
    {
        // Checks the skills in a fixed order and returns the icon of the first one whose level-1
        // entry unlocks at this level. If two skills share an unlock level, only the earlier one's
        // icon is returned, and null is returned when none match.
        if (_groundAttacks[0].UnlockLevel == level)
        {
            return _groundAttacks[0].Icon;
        }
        else if (_airAttacks[0].UnlockLevel == level)
        {
            return _airAttacks[0].Icon;
        }
        else if (_doubleJumps[0].UnlockLevel == level)
        {
            return _doubleJumps[0].Icon;
        }
        else if (_specialSkills[0].UnlockLevel == level)
        {
            return _specialSkills[0].Icon;
        }
        else if (_holdThrows[0].UnlockLevel == level)
        {
            return _holdThrows[0].Icon;
        }
        else if (_shootings[0].UnlockLevel == level)
        {
            return _shootings[0].Icon;
        }

        return null;
    }

    public ShopSkillData GetSkillData(SkillType skill)
    {
        switch (skill)
        {
            case SkillType.AirAttack:
                // Returns the entry for the saved current level; at level 0, the clamp gives the
                // first entry.
                return GetSkillData(_airAttacks, GamePrefs.AirAttackLevel);
            case SkillType.DoubleJump:
                return GetSkillData(_doubleJumps, GamePrefs.DoubleJumpLevel);
            case SkillType.GroundAttack:
                return GetSkillData(_groundAttacks, GamePrefs.GroundAttackLevel);
            case SkillType.HoldThrow:
                return GetSkillData(_holdThrows, GamePrefs.HoldThrowLevel);
            case SkillType.Shooting:
                return GetSkillData(_shootings, GamePrefs.ShootingAttackLevel);
            case SkillType.SpecialSkill:
                return GetSkillData(_specialSkills, GamePrefs.SpecialSkillLevel);
        }

        // Any skill type not listed above returns null.
        return null;
    }

    public BuyData GetBuyData(SkillType skill)
    {
        switch (skill)
        {
            case SkillType.AirAttack:
                // Uses the next level's entry; at max level, the clamp returns the last entry's
                // price again.
                return GetSkillData(_airAttacks, GamePrefs.AirAttackLevel + 1).BuyData;
            case SkillType.DoubleJump:
                return GetSkillData(_doubleJumps, GamePrefs.DoubleJumpLevel + 1).BuyData;
            case SkillType.GroundAttack:
                return GetSkillData(_groundAttacks, GamePrefs.GroundAttackLevel + 1).BuyData;
            case SkillType.HoldThrow:
                return GetSkillData(_holdThrows, GamePrefs.HoldThrowLevel + 1).BuyData;
            case SkillType.Shooting:
                return GetSkillData(_shootings, GamePrefs.ShootingAttackLevel + 1).BuyData;
            case SkillType.SpecialSkill:
                return GetSkillData(_specialSkills, GamePrefs.SpecialSkillLevel + 1).BuyData;
        }

        return null;
    }
}

[Serializable]
public class ShopSkillData
{
    [SerializeField]
    private Sprite _icon;
    [SerializeField]
    private BuyData _buyData;
    [SerializeField]
    private int _unlockLevel;

    /// <summary>
    /// UnlockLevel stays at 0 for instances built this way.
    /// </summary>
    public ShopSkillData(Sprite sprite, BuyData buyData)
    {
        _icon = sprite;
        _buyData = buyData;
    }

    public Sprite Icon { get { return _icon; } }
    public BuyData BuyData { get { return _buyData; } }
    public int UnlockLevel { get { return _unlockLevel; } }
}

[Serializable]
public class CostumeBonusData
{
    /// <summary>
    /// Each stat holds a flat bonus and a percentage.
    /// </summary>
    [SerializeField]
    private BonusData _damage;
    [SerializeField]
    private BonusData _critical;
    [SerializeField]
    private BonusData _gunDamage;
    [SerializeField]
    private BonusData _ammo;
    [SerializeField]
    private BonusData _hp;
    [SerializeField]
    private BonusData _mana;
    
    /// <summary>
    /// Each string goes through int.Parse, which throws FormatException on non-numeric text, and
    /// every percentage is set to 0.
    /// </summary>
    public CostumeBonusData(string damage, string critical, string gunDamage, string ammo, string hp, string mana)
    {
        _damage = new BonusData();
        _critical = new BonusData();
        _gunDamage = new BonusData();
        _ammo = new BonusData();
        _hp = new BonusData();
        _mana = new BonusData();

        _damage.SetBonus(int.Parse(damage), 0);
        _critical.SetBonus(int.Parse(critical), 0);
        _gunDamage.SetBonus(int.Parse(gunDamage), 0);
        _ammo.SetBonus(int.Parse(ammo), 0);
        _hp.SetBonus(int.Parse(hp), 0);
        _mana.SetBonus(int.Parse(mana), 0);
    }

    public BonusData Damage { get { return _damage; } }
    public BonusData Critical { get { return _critical; } }
    public BonusData GunDamage { get { return _gunDamage; } }
    public BonusData Ammo { get { return _ammo; } }
    public BonusData HP { get { return _hp; } }
    public BonusData Mana { get { return _mana; } }
}

[Serializable]
public class BonusData
{
    [SerializeField]
    private int _bonus;
    [SerializeField]
    private int _bonusPercent;

    /// <summary>
    /// factor becomes the percentage bonus.
    /// </summary>
    public BonusData(int bonus = 0, int factor = 0)
    {
        _bonus = bonus;
        _bonusPercent = factor;
    }

    public int Bonus { get { return _bonus; } }
    public int BonusPercent { get { return _bonusPercent; } }
    /// <summary>
    /// Only positive values count, so zero or negative values report no bonus.
    /// </summary>
    public bool IsHaveBonus { get { return _bonus > 0 || _bonusPercent > 0; } }

    public void SetBonus(int bonus = 0, int bonusFactor = 0)
    {
        _bonus = bonus;
        _bonusPercent = bonusFactor;
    }
}
