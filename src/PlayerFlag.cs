/// <summary>
/// One-step flags of the hero; Player clears them at each fixed update.
/// </summary>
[System.Flags]
public enum PlayerFlag
{
    None = 0,
    IgnoreLandingPlatform = 1 << 0,
}
