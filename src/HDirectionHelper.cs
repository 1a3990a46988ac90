/// <summary>
/// Queries and conversions of HDirection; as a value Left is -1, Right 1 and None 0.
/// </summary>
public static class HDirectionHelper
{
    public static bool IsLeft(this HDirection direction)
    {
        return direction == HDirection.Left;
    }

    public static bool IsRight(this HDirection direction)
    {
        return direction == HDirection.Right;
    }

    public static bool IsNone(this HDirection direction)
    {
        return direction == HDirection.None;
    }

    /// <summary>
    /// Like Mathf.Sign: -1 for Left, 1 otherwise.
    /// </summary>
    public static float Sign(this HDirection direction)
    {
        return direction == HDirection.Left ? -1f : 1f;
    }

    public static float ToValue(this HDirection direction)
    {
        return direction == HDirection.Left ? -1f : direction == HDirection.Right ? 1f : 0f;
    }

    /// <summary>
    /// value pointed in the direction: negated for Left.
    /// </summary>
    public static float Convert(this HDirection direction, float value)
    {
        return direction == HDirection.Left ? -value : value;
    }

    public static HDirection Reverse(this HDirection direction)
    {
        return direction == HDirection.Left ? HDirection.Right : direction == HDirection.Right ? HDirection.Left : HDirection.None;
    }

    public static Direction ToDirection(this HDirection direction)
    {
        return direction == HDirection.Left ? Direction.Left : direction == HDirection.Right ? Direction.Right : Direction.None;
    }

    /// <summary>
    /// The sign of value: Left below 0, Right above, None at 0.
    /// </summary>
    public static HDirection ToHDirection(this float value)
    {
        return value < 0f ? HDirection.Left : value > 0f ? HDirection.Right : HDirection.None;
    }
}
