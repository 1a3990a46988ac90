using UnityEngine;

/// <summary>
/// A MonoBehaviour kept across scene loads; Awake makes it the Instance.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
        DontDestroyOnLoad(gameObject);
    }
}
