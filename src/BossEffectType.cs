/// <summary>
/// Four boss effect kinds, Stun through PreCrawl, numbered from zero in order.
/// </summary>
public enum BossEffectType
{
    Stun,
    Slide,
    HitPlatform,
    PreCrawl,
}
