using System;
using UnityEngine;

/// <summary>
/// A box in front of a character: an offset from its position (mirrored when it faces left) and a
/// size.
/// </summary>
[Serializable]
public class DetectRange
{
    [SerializeField] private Vector2 _offset;
    [SerializeField] private Vector2 _size = Vector2.one;

    public void GetAABB(Transform transform, out float left, out float bottom, out float right, out float top)
    {
        Vector3 position = transform.position;
        float offsetX = transform.localScale.x < 0 ? -_offset.x : _offset.x;
        left = position.x + offsetX - _size.x * 0.5f;
        bottom = position.y + _offset.y - _size.y * 0.5f;
        right = left + _size.x;
        top = bottom + _size.y;
    }
}
