/// <summary>
/// Preloaded with the other assets at start; no script reads a value of it yet.
/// </summary>
public class SkinFactory : SingletonScriptableObject<SkinFactory>
{
}
