/// <summary>
/// Vertical counterpart of HDirection; None is -1.
/// </summary>
public enum VDirection
{
    None = -1,
    Up = 0,
    Down = 1,
}
