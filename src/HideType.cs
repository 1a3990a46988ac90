/// <summary>
/// Three hide modes, Hide, CollisionHide and Jump, numbered from zero.
/// </summary>
public enum HideType
{
    Hide,
    CollisionHide,
    Jump,
}
