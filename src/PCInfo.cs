/*
 * Holds the player's combat stats and level progression as static state. Init creates one
 * BonusInfo per stat and must run before any stat getter is used. ConstructBase fills the base
 * values from the player level, ground attack level and shooting level, and ConstructBonus
 * rebuilds the bonuses from the equipped hat and shirt. Level and stars live in GamePrefs, and
 * AddStar turns stars into levels.
 */
using UnityEngine;

public static class PCInfo
{
    private static BonusInfo _damageInfo; public static BonusInfo DamageInfo { get { return _damageInfo; } }
    private static BonusInfo _criticalInfo; public static BonusInfo CriticalInfo { get { return _criticalInfo; } }
    private static BonusInfo _hpInfo; public static BonusInfo HPInfo { get { return _hpInfo; } }
    private static BonusInfo _manaInfo; public static BonusInfo ManaInfo { get { return _manaInfo; } }
    private static BonusInfo _gunDamageInfo; public static BonusInfo GunDamageInfo { get { return _gunDamageInfo; } }
    private static BonusInfo _ammoInfo; public static BonusInfo AmmoInfo { get { return _ammoInfo; } }
    public static int Damage { get { return _damageInfo.FinalBonus; } }
    public static int BaseDamage { get { return _damageInfo.Base; } }
    public static int Critical { get { return _criticalInfo.FinalBonus; } }
    public static int HP { get { return _hpInfo.FinalBonus; } }
    public static int Mana { get { return _manaInfo.FinalBonus; } }
    public static int GunDamage { get { return _gunDamageInfo.FinalBonus; } }
    public static int Ammo { get { return _ammoInfo.FinalBonus; } }
    public static int Weight { get { return SingletonScriptableObject<PlayerLevelConfig>.Instance.LevelData.Weight; } }

    public static void Init()
    {
        _damageInfo = new BonusInfo(0, 0, 0);
        _hpInfo = new BonusInfo(0, 0, 0);
        _manaInfo = new BonusInfo(0, 0, 0);
        _criticalInfo = new BonusInfo(0, 0, 0);
        _gunDamageInfo = new BonusInfo(0, 0, 0);
        _ammoInfo = new BonusInfo(0, 0, 0);
        ConstructBase();
        ConstructBonus();
    }

    public static void ConstructBase()
    {
        var levelData = SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(GamePrefs.PlayerLevel);
        _damageInfo.Base = levelData.Damage;
        _hpInfo.Base = levelData.Hp;
        _manaInfo.Base = levelData.Mana;

        var groundAttackData = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetGroundAttackData(GamePrefs.GroundAttackLevel);
        // The critical base is the damage of the last ground attack entry, computed from the
        // level's base damage.
        _criticalInfo.Base = groundAttackData[groundAttackData.Length - 1].GetDamage(levelData.Damage);

        // Gun damage and ammo bases are set only when gun data exists for the shooting level;
        // otherwise they keep their earlier values.
        if (SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(GamePrefs.ShootingAttackLevel) != null)
        {
            _gunDamageInfo.Base = SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(GamePrefs.ShootingAttackLevel).NormalBullet.Damage;
            _ammoInfo.Base = SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(GamePrefs.ShootingAttackLevel).Ammo;
        }
    }

    public static void ConstructBonus()
    {
        // Clearing first stops repeated calls from stacking costume bonuses.
        _damageInfo.ClearBonus();
        _hpInfo.ClearBonus();
        _manaInfo.ClearBonus();
        _criticalInfo.ClearBonus();
        _gunDamageInfo.ClearBonus();
        _ammoInfo.ClearBonus();

        // The hat and shirt indices each select a combo, and each takes only its own part of that
        // combo.
        AddCostumeBonus(SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.Combos[GamePrefs.PlayerHatIndex].HatBonusData);
        AddCostumeBonus(SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.Combos[GamePrefs.PlayerShirtIndex].ShirtBonusData);
    }

    private static void AddCostumeBonus(CostumeBonusData costumeBonus)
    {
        _damageInfo.AddBonus(costumeBonus.Damage);
        _criticalInfo.AddBonus(costumeBonus.Critical);
        _ammoInfo.AddBonus(costumeBonus.Ammo);
        _gunDamageInfo.AddBonus(costumeBonus.GunDamage);
        _hpInfo.AddBonus(costumeBonus.HP);
        _manaInfo.AddBonus(costumeBonus.Mana);
    }

    public static int Level
    {
        get { return GamePrefs.PlayerLevel; }
    }

    public static bool IsMaxLevel
    {
        get { return Level >= Configs.PlayerMaxLevel; }
    }

    public static int Exp
    {
        get { return GamePrefs.Star; }
    }

    /// <summary>
    /// Spends stars level by level. At level 3 with 40 stars, adding 30 gives 70; level 4 needs 50,
    /// leaving 20 at level 4, and level 5 needs 60, which is more than 20, so it stops there. The
    /// event carries the stars added, not what remains. At max level the loop does not run and
    /// stars just accumulate.
    /// </summary>
    public static void AddStar(int star)
    {
        var updatedStar = GamePrefs.Star + star;
        for (var i = Level; i < Configs.PlayerMaxLevel; ++i)
        {
            var next = ExpToNextLevel(i);
            if (next <= updatedStar)
            {
                updatedStar -= next;
                GamePrefs.PlayerLevel++;
            }
            else
            {
                break;
            }
        }

        GamePrefs.Star = updatedStar;
        Messenger.Broadcast(EventID.ExpChanged, star);
    }

    /// <summary>
    /// Returns the Exp of the next level's data. A level of zero or less means the current level,
    /// and max level or above returns 0.
    /// </summary>
    public static int ExpToNextLevel(int level = -1)
    {
        if (level <= 0)
        {
            level = GamePrefs.PlayerLevel;
        }

        if (level >= Configs.PlayerMaxLevel)
        {
            return 0;
        }

        return SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(level + 1).Exp;
    }

    /// <summary>
    /// Stars still needed to gain numLevelUp more levels, capped at max level. At level 3 with 20
    /// stars, two levels needing 50 and 60 give 110 - 20 = 90.
    /// </summary>
    public static int TotalStarToLevelUp(int numLevelUp = 1)
    {
        if (IsMaxLevel || numLevelUp <= 0) return 0;

        var toLevel = Mathf.Clamp(Level + numLevelUp, 1, Configs.PlayerMaxLevel);

        var totalStar = 0;
        for (var i = Level + 1; i <= toLevel; ++i)
        {
            var config = SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(i);
            totalStar += config.Exp;
        }

        return totalStar - GamePrefs.Star;
    }
}
