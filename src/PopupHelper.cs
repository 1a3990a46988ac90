using UnityEngine;

public static class PopupHelper
{
    /// <summary>
    /// Creates the popup under parent; it starts opening at once.
    /// </summary>
    public static T Open<T>(GameObject prefab, Transform parent) where T : PopupBehaviour
    {
        return Object.Instantiate(prefab, parent, false).GetComponent<T>();
    }
}
