/*
 * The fields are set in the Inspector and exposed only through getters, so ItemConfig and
 * ItemManager read the value, lifetime and prefab but do not change them.
 */
using UnityEngine;
using System;

/// <summary>
/// Pickup item data: value, lifetime, prefab
/// </summary>
[Serializable]
public class ItemData
{
    [SerializeField]
    private int _value;
    [SerializeField]
    private GameObject _prefab;
    [SerializeField]
    private float _lifeTime;

    public int Value { get { return _value; } }
    public GameObject Prefab { get { return _prefab; } }
    public float LifeTime { get { return _lifeTime; } }
}
