/// <summary>
/// Three force range sizes, Small, Normal and Large, numbered from zero.
/// </summary>
public enum ForceRangeType
{
    Small,
    Normal,
    Large,
}
