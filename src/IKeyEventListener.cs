/// <summary>
/// Declares one callback, OnUpdateKey, with no arguments or return value.
/// </summary>
public interface IKeyEventListener
{
    void OnUpdateKey();
}
