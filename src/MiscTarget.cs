/// <summary>
/// Stored in the save and in MissionConfig by number: RateGame 0, LikeFacebook 1, GetDailyReward 2,
/// UpgradeSkill 3, UseBooster 4, HitCheckpoint 5.
/// </summary>
public enum MiscTarget : int
{
    RateGame = 0,
    LikeFacebook = 1,
    GetDailyReward = 2,
    UpgradeSkill = 3,
    UseBooster = 4,
    HitCheckpoint = 5
}
