/*
 * Supplies fixed event and parameter name strings for analytics calls, plus two helpers that turn
 * raw game values into reportable ones. A zone and stage pair becomes one "zone-stage" text value,
 * and counts are grouped into four coarse buckets. Everything is static and stateless, so callers
 * need no setup and no call order.
 */
using UnityEngine;

public static class Analytics
{
    #region Convert value
    /// <summary>
    /// Joins the two numbers with a hyphen and no padding: zone 2, stage 5 gives "2-5", and zone
    /// 12, stage 3 gives "12-3".
    /// </summary>
    public static string GetStageValue(int zone, int stage)
    {
        return string.Format("{0}-{1}", zone, stage);
    }

    /// <summary>
    /// Rounds a value up to the next multiple of 25, capped at 100: 30 gives 50, 75 stays 75, and
    /// anything above 75, even 400, gives 100.
    /// </summary>
    public static int GetRange(int n)
    {
        // Zero and negative inputs also end here, so they report as 25.
        if (n <= 25)
            return 25;

        if (n <= 50)
            return 50;

        if (n <= 75)
            return 75;

        return 100;
    }
    #endregion

    #region Events
    /// <summary>
    /// These names are static readonly strings rather than constants, so their values are read at
    /// run time instead of being copied into calling code.
    /// </summary>
    public static readonly string EventBuyCoinAds = "buy_coin_ads";
    public static readonly string EventBuyCheckpoint = "buy_checkpoint";
    public static readonly string EventNewGame = "new_game";
    public static readonly string EventContinueGame = "continue_game";
    public static readonly string EventWinGame = "win_game";
    public static readonly string EventLoseGame = "lose_game";

    // Skill use event
    public static readonly string EventUseAirAttack = "use_air_attack";
    public static readonly string EventUseDoubleJump = "use_double_jump";
    public static readonly string EventUseHoldThrow = "use_hold_throw";
    public static readonly string EventUseSpecialSkill = "use_special_skill";

    // Param
    public static readonly string ParameterStage = "stage";
    public static readonly string ParameterArea = "area";
    public static readonly string ParameterHp = "hp";
    public static readonly string ParameterMana = "mana";
    public static readonly string ParameterStar = "star";
    public static readonly string ParameterSkillLevel = "skill_level";
    public static readonly string ParameterPlayerLevel = "player_level";
    public static readonly string ParameterSuccess = "success";
    public static readonly string ParameterCount = "count";
    public static readonly string ParameterButton = "button";
    public static readonly string ParameterLocation = "location";

    // Skill upgrade event
    public static readonly string EventUpgradeGroundAttack = "upgrade_ground_attack";
    public static readonly string EventUpgradeAirAttack = "upgrade_air_attack";
    public static readonly string EventUpgradeDoubleJump = "upgrade_double_jump";
    public static readonly string EventUpgradeHoldThrow = "upgrade_hold_throw";
    public static readonly string EventUpgradeSpecialSkill = "upgrade_special_skill";

    // Button name
    public static readonly string ButtonWatch = "watch";
    public static readonly string ButtonBuy = "buy";

    // Ads Location
    public static readonly string Shop = "shop";
    public static readonly string StageSelection = "stage_selection";
    #endregion
}
