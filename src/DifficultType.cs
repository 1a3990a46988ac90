/// <summary>
/// Three difficulty levels, Easy, Normal and Hard, numbered from zero.
/// </summary>
public enum DifficultType
{
    Easy,
    Normal,
    Hard,
}
