/// <summary>
/// Extension that tells whether an object type is ObjectType.Player.
/// </summary>
public static class ObjectTypeHelper
{
    public static bool IsPlayer(this ObjectType type)
    {
        return type == ObjectType.Player;
    }
}
