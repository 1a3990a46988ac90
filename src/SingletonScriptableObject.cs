using UnityEngine;

/// <summary>
/// A config or factory asset loaded once from Resources and shared through Instance.
/// </summary>
public abstract class SingletonScriptableObject<T> : ScriptableObject where T : SingletonScriptableObject<T>
{
    private static T _instance;

    public static T Instance { get { return _instance; } }

    /// <summary>
    /// Loads Resources/folder/TypeName, keeps it as Instance and calls onLoaded once.
    /// </summary>
    public static void Preload(string folder, Callback onLoaded)
    {
        _instance = Resources.Load<T>(folder + "/" + typeof(T).Name);
        onLoaded.SafeInvoke();
    }
}
