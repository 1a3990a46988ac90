/// <summary>
/// Int-backed defeat targets; their order differs from EnemyType, so int casts between the two
/// misalign.
/// </summary>
public enum DefeatTarget : int
{
    Wolf,
    Monkey,
    Puss,
    Bird,
    Rhino,
    Gorilla,
    Snail,
    Worm,
    Egg,
    Cat,
    Chicken,
    RhinoKnight,
    Fox,
    RedBull
}
