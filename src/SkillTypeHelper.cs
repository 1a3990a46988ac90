public static class SkillTypeHelper
{
    /// <summary>
    /// The saved level of the skill plus offset; 0 means not bought yet.
    /// </summary>
    public static int GetLevel(this SkillType skill, int offset = 0)
    {
        switch (skill)
        {
            case SkillType.GroundAttack: return GamePrefs.GroundAttackLevel + offset;
            case SkillType.AirAttack: return GamePrefs.AirAttackLevel + offset;
            case SkillType.DoubleJump: return GamePrefs.DoubleJumpLevel + offset;
            case SkillType.HoldThrow: return GamePrefs.HoldThrowLevel + offset;
            case SkillType.Shooting: return GamePrefs.ShootingAttackLevel + offset;
            case SkillType.SpecialSkill: return GamePrefs.SpecialSkillLevel + offset;
        }
        return offset;
    }

    public static int GetMaxLevel(this SkillType skill)
    {
        switch (skill)
        {
            case SkillType.GroundAttack: return Configs.GroundAttackMaxLevel;
            case SkillType.AirAttack: return Configs.AirAttackMaxLevel;
            case SkillType.DoubleJump: return Configs.DoubleJumpMaxLevel;
            case SkillType.HoldThrow: return Configs.HoldThrowMaxLevel;
            case SkillType.Shooting: return Configs.ShootingAttackMaxLevel;
            case SkillType.SpecialSkill: return Configs.SpecialSkillMaxLevel;
        }
        return 0;
    }

    public static bool IsMaxLevel(this SkillType skill)
    {
        return skill.GetLevel() >= skill.GetMaxLevel();
    }

    /// <summary>
    /// Whether the player has seen that the skill can be upgraded (its bit in the notify flags).
    /// </summary>
    public static bool UpgradeableNotified(this SkillType skill)
    {
        return (GamePrefs.SkillNotificationFlags & (1 << (int)skill)) != 0;
    }

    public static void SetNotifyState(this SkillType skill, bool notified)
    {
        if (notified)
            GamePrefs.SkillNotificationFlags |= 1 << (int)skill;
        else
            GamePrefs.SkillNotificationFlags &= ~(1 << (int)skill);
    }

    /// <summary>
    /// Whether the new-skill popup was shown; a skill the player level has not unlocked yet has
    /// nothing to show, so it counts as shown.
    /// </summary>
    public static bool UnlockNewShowed(this SkillType skill)
    {
        if (GamePrefs.PlayerLevel < SingletonScriptableObject<ShopConfig>.Instance.SkillConfig.GetSkillData(skill).UnlockLevel)
            return true;
        return (GamePrefs.SkillUnlockNewFlags & (1 << (int)skill)) != 0;
    }

    public static void SetUnlockNewShowed(this SkillType skill)
    {
        GamePrefs.SkillUnlockNewFlags |= 1 << (int)skill;
    }
}
