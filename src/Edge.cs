/// <summary>
/// Box edges clockwise from Left at zero, with None as -1.
/// </summary>
public enum Edge
{
    None = -1,
    Left = 0,
    Top = 1,
    Right = 2,
    Bottom = 3,
}
