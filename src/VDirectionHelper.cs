public static class VDirectionHelper
{
    /// <summary>
    /// Up is 1, Down is -1 and None is 0, as a sign for y.
    /// </summary>
    public static float ToValue(this VDirection direction)
    {
        switch (direction)
        {
            case VDirection.Up: return 1f;
            case VDirection.Down: return -1f;
            default: return 0f;
        }
    }

    public static VDirection Reverse(this VDirection direction)
    {
        switch (direction)
        {
            case VDirection.Up: return VDirection.Down;
            case VDirection.Down: return VDirection.Up;
            default: return VDirection.None;
        }
    }

    /// <summary>
    /// The sign of a y value: positive is Up, negative Down, zero None.
    /// </summary>
    public static VDirection ToVDirection(this float value)
    {
        return value > 0f ? VDirection.Up : value < 0f ? VDirection.Down : VDirection.None;
    }
}
