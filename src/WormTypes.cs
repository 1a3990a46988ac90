/// <summary>
/// Stored in scenes by number: Hero 0, Bomb 1.
/// </summary>
public enum WormTypes
{
    Hero = 0,
    Bomb = 1,
}
