/// <summary>
/// True when flags shares any bit with flag; None always gives false.
/// </summary>
public static class PlayerFlagHelper
{
    public static bool Contains(this PlayerFlag flags, PlayerFlag flag)
    {
        return (flags & flag) != 0;
    }
}
