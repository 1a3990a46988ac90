/// <summary>
/// Two diagonal directions, with Up at zero and Down at one.
/// </summary>
public enum DiagonalDirection
{
    Up,
    Down,
}
