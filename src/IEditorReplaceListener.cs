/// <summary>
/// Declares one callback, OnEditorReplace, with no arguments or return value.
/// </summary>
public interface IEditorReplaceListener
{
    void OnEditorReplace();
}
