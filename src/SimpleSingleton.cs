using UnityEngine;

/// <summary>
/// A scene-local MonoBehaviour singleton; Awake makes it the Instance.
/// </summary>
public class SimpleSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T Instance { get { return _instance; } }

    protected virtual void Awake()
    {
        _instance = this as T;
    }
}
