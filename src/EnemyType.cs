/// <summary>
/// Int-backed enemy kinds with None as -1, so Wolf is zero.
/// </summary>
public enum EnemyType : int
{
    None = -1,
    Wolf,
    Monkey,
    Snail,
    Worm,
    Egg,
    Rhino,
    Bird,
    Gorilla,
    Cat,
    Puss,
    Chicken,
    RhinoKnight,
    Fox,
    RedBull,
}
