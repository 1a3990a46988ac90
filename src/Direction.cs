/// <summary>
/// Four directions clockwise from Left at zero, with None as -1.
/// </summary>
public enum Direction
{
    None = -1,
    Left = 0,
    Up = 1,
    Right = 2,
    Down = 3,
}
