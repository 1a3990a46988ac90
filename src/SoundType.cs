/// <summary>
/// Normal sounds may overlap; an Only sound is not started again while it still plays.
/// </summary>
public enum SoundType
{
    Normal = 0,
    Only = 1,
}
