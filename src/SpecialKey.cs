/// <summary>
/// The modifier held with a key in an editor key listener.
/// </summary>
public enum SpecialKey
{
    None,
    Shift,
    Control,
    Alt,
}
