/// <summary>
/// Four source kinds: None, Property, Method and StaticMethod, numbered from zero.
/// </summary>
public enum EnumSourceType
{
    None,
    Property,
    Method,
    StaticMethod,
}
