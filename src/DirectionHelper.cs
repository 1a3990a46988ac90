/// <summary>
/// Conversions of Direction.
/// </summary>
public static class DirectionHelper
{
    /// <summary>
    /// Up, Down and None have no horizontal side and give None.
    /// </summary>
    public static HDirection ToHDirection(this Direction direction)
    {
        return direction == Direction.Left ? HDirection.Left : direction == Direction.Right ? HDirection.Right : HDirection.None;
    }
}
