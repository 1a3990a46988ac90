using System;
using System.Text.RegularExpressions;

/// <summary>
/// Casts of stored target ids to the target enums, their game types, and their names in mission
/// descriptions.
/// </summary>
public static class MissionTargetHelper
{
    public static DefeatTarget ToDefeatTarget(this int target)
    {
        return (DefeatTarget)target;
    }

    public static CollectionTarget ToCollectionTarget(this int target)
    {
        return (CollectionTarget)target;
    }

    public static SkillTarget ToSkillTarget(this int target)
    {
        return (SkillTarget)target;
    }

    public static DiscoveryTarget ToDiscoveryTarget(this int target)
    {
        return (DiscoveryTarget)target;
    }

    public static MiscTarget ToMiscTarget(this int target)
    {
        return (MiscTarget)target;
    }

    /// <summary>
    /// DefeatTarget and EnemyType are ordered differently, so the mapping goes by name.
    /// </summary>
    public static EnemyType ToEnemyType(this DefeatTarget target)
    {
        return (EnemyType)Enum.Parse(typeof(EnemyType), target.ToString());
    }

    /// <summary>
    /// By name as well; a star is no item, so it gives None.
    /// </summary>
    public static ItemType ToItemType(this CollectionTarget target)
    {
        return target == CollectionTarget.Star ? ItemType.None : (ItemType)Enum.Parse(typeof(ItemType), target.ToString());
    }

    /// <summary>
    /// "wolf" for one, "wolves" for more; "rhino knights".
    /// </summary>
    public static string GetName(this DefeatTarget target, int count)
    {
        return GetName(target.ToString(), count);
    }

    /// <summary>
    /// HP, mana and ammo are amounts, so they have no plural.
    /// </summary>
    public static string GetName(this CollectionTarget target, int count)
    {
        switch (target)
        {
            case CollectionTarget.Hp: return "HP";
            case CollectionTarget.Mana: return "mana";
            case CollectionTarget.Gun: return "ammo";
        }
        return GetName(target.ToString(), count);
    }

    public static string GetName(this DiscoveryTarget target)
    {
        return GetName(target.ToString(), 1);
    }

    /// <summary>
    /// The action phrase that a description follows with "N times".
    /// </summary>
    public static string GetName(this SkillTarget target)
    {
        switch (target)
        {
            case SkillTarget.NormalKill: return "Defeat an enemy";
            case SkillTarget.MultipleKill: return "Defeat several enemies with one hit";
            case SkillTarget.AirAttack: return "Hit with an air attack";
            case SkillTarget.AirAttackDoubleHit: return "Hit twice with an air attack";
            case SkillTarget.DoubleJumpAttack: return "Attack from a double jump";
            case SkillTarget.HoldThrow: return "Throw an enemy";
            case SkillTarget.SpecialSkill: return "Use the special skill";
            case SkillTarget.Shoot: return "Shoot";
        }
        return target.ToString();
    }

    /// <summary>
    /// An enum name in lower-case words, the last one made plural when count is above one.
    /// </summary>
    private static string GetName(string enumName, int count)
    {
        string name = Regex.Replace(enumName, "(?<=[a-z])(?=[A-Z])", " ").ToLower();
        if (count <= 1)
        {
            return name;
        }
        if (name.EndsWith("f"))
        {
            return name.Substring(0, name.Length - 1) + "ves";
        }
        return name + (name.EndsWith("s") || name.EndsWith("x") ? "es" : "s");
    }
}
