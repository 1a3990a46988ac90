using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of instances of one prefab: taken objects are active, returned ones wait inactive.
/// </summary>
public class BasePool
{
    private GameObject _prefab;
    private Stack<GameObject> _objects = new Stack<GameObject>();

    public BasePool(GameObject prefab) : this(prefab, 0)
    {
    }

    /// <summary>
    /// Makes prewarm instances at once so the first takes do not instantiate.
    /// </summary>
    public BasePool(GameObject prefab, int prewarm)
    {
        _prefab = prefab;
        for (int i = 0; i < prewarm; i++)
        {
            GameObject go = Object.Instantiate(_prefab);
            go.SetActive(false);
            _objects.Push(go);
        }
    }

    /// <summary>
    /// Reuses a waiting instance, or makes a new one; objects destroyed since their return (by a
    /// scene change) are dropped.
    /// </summary>
    public GameObject GetObject()
    {
        while (_objects.Count > 0)
        {
            GameObject go = _objects.Pop();
            if (go != null)
            {
                go.SetActive(true);
                return go;
            }
        }

        return Object.Instantiate(_prefab);
    }

    /// <summary>
    /// Takes an object and puts it under parent, keeping its local placement (UI rows).
    /// </summary>
    public GameObject GetObjectRelative(Transform parent)
    {
        GameObject go = GetObject();
        go.transform.SetParent(parent, false);
        return go;
    }

    public void ReturnObject(GameObject go)
    {
        go.SetActive(false);
        _objects.Push(go);
    }

    /// <summary>
    /// Destroys the waiting instances and forgets them; objects still in use are left alone.
    /// </summary>
    public void Clear()
    {
        foreach (GameObject go in _objects)
        {
            if (go != null)
            {
                Object.Destroy(go);
            }
        }
        _objects.Clear();
    }
}
