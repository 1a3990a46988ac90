/// <summary>
/// Int-backed booster kinds; None is -1, so Damage starts at zero.
/// </summary>
public enum Booster : int
{
    None = -1,
    Damage,
    Shield,
    Mana,
}
