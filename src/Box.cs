using System;
using UnityEngine;

/// <summary>
/// Offset and size of a box collider, kept as data.
/// </summary>
[Serializable]
public class Box
{
    [SerializeField] private Vector2 _offset = Vector2.zero;
    [SerializeField] private Vector2 _size = Vector2.one;

    public Vector2 Offset { get { return _offset; } set { _offset = value; } }
    public Vector2 Size { get { return _size; } set { _size = value; } }
}
