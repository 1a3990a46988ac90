/// <summary>
/// Int-backed collectable kinds, from Coin at zero through Gem at five.
/// </summary>
public enum CollectionTarget : int
{
    Coin = 0,
    Hp,
    Mana,
    Gun,
    Star,
    Gem
}
