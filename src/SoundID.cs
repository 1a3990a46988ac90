/// <summary>
/// Sound effects. Saved in config data (attack and gun sounds) by number, so the numbers are
/// fixed: add new values at the end. The four values after AddPlayerHpEffect are the special
/// skill sounds of levels 2-5 (PreviewManager plays AddPlayerHpEffect + level - 1).
/// </summary>
public enum SoundID
{
    None = 0,
    MissionChange = 1,
    MissionFinish = 2,
    MissionCollect = 3,
    Purchase = 4,
    GoGo = 5,
    PlayerJump = 6,
    PlayerLanding = 7,
    PlayerAirAttack = 8,
    PlayerThrow = 9,
    AddPlayerHpEffect = 10,
    AddPlayerHpEffect2 = 11,
    AddPlayerHpEffect3 = 12,
    AddPlayerHpEffect4 = 13,
    AddPlayerHpEffect5 = 14,
    CheckpointAppear = 15,
    CoinCollect = 16,
    Revive = 17,
    PlayerAttack = 18,
    PlayerShoot = 19,
}
