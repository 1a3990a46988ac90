/// <summary>
/// Declares three activation modes, None, Time and Trigger, numbered from zero.
/// </summary>
public enum ActiveType
{
    None,
    Time,
    Trigger,
}
