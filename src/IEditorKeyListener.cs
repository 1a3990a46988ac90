/// <summary>
/// Handles editor key presses, optionally with a SpecialKey, and returns a bool result.
/// </summary>
public interface IEditorKeyListener
{
    bool OnEditorKeyPressed(UnityEngine.KeyCode keyCode);
    bool OnEditorKeyPressed(SpecialKey specialKey, UnityEngine.KeyCode keyCode);
}
