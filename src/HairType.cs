/// <summary>
/// Five hair types numbered from zero, with None as -1.
/// </summary>
public enum HairType
{
    None = -1,
    Type1,
    Type2,
    Type3,
    Type4,
    Type5,
}
