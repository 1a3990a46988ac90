/// <summary>
/// Horizontal directions, Left zero and Right one, with None as -1.
/// </summary>
public enum HDirection
{
    None = -1,
    Left = 0,
    Right = 1,
}
