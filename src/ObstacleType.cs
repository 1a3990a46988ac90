/// <summary>
/// What an obstacle does to the hero: spikes hurt and bounce, holes and water kill (negative
/// damage), slip makes the hero slide.
/// </summary>
public enum ObstacleType
{
    Spike = 0,
    Hole = 1,
    Water = 2,
    Slip = 3,
}
