/// <summary>
/// Declares one callback, OnEditorUpdate, with no arguments or return value.
/// </summary>
public interface IEditorUpdateListener
{
    void OnEditorUpdate();
}
