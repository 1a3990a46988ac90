/// <summary>
/// Per-scene waypoint paths of the enemies that follow them; MainGame drops them when the stage
/// closes. No enemy of this game lays a path, so there is none to drop.
/// </summary>
public static class PathHelper
{
	public static void Clear()
	{
	}
}
