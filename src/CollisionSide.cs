/// <summary>
/// Bit flags with one bit per side; All combines the four side bits.
/// </summary>
[System.Flags]
public enum CollisionSide
{
    Left = (1 << 0),
    Right = (1 << 1),
    Bottom = (1 << 2),
    Top = (1 << 3),
    All = (Left | Right | Bottom | Top),
}
