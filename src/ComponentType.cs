/// <summary>
/// Bit flags with one bit per named member and None as zero, so values can be combined.
/// </summary>
[System.Flags]
public enum ComponentType
{
    None = 0,
    X = (1 << 0),
    Y = (1 << 1),
    Z = (1 << 2),
}
