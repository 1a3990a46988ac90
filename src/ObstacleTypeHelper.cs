public static class ObstacleTypeHelper
{
    /// <summary>
    /// The hero sinks into water instead of being put on its top.
    /// </summary>
    public static bool IsWater(this ObstacleType type)
    {
        return type == ObstacleType.Water;
    }
}
