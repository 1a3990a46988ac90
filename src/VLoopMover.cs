/*
 * Moves a transform down and up between two y limits set around its position when Construct runs,
 * turning around at each limit. Update shifts y by speed times delta time. On crossing a limit it
 * either snaps to the limit or reflects the overshoot back inside, then flips direction. A
 * positive count sets how many legs run before Update returns true, and the default -1 loops
 * without end. OnDrawGizmos draws the lower span in blue and the upper span in green.
 */
using DG.Tweening;
using UnityEngine;

public class VLoopMover : Mover
{
    // ReSharper disable InconsistentNaming
    private float _speed;
    private bool _isDown;
    private bool _isSnap;
    private int _remainCount;
    private float _minY;
    private float _maxY;
    // ReSharper restore InconsistentNaming

    public void Construct(Transform transform, float speed, float downDistance, float upDistance, bool isDown,
        bool isSnap, int count = -1)
    {
        _transform = transform;
        _speed = speed;
        _isDown = isDown;
        _isSnap = isSnap;
        _remainCount = count;

        // If the starting side has a zero distance, the first leg goes to the other side instead.
        if (_isDown)
        {
            if (downDistance == 0)
            {
                _isDown = false;
            }
        }
        else
        {
            if (upDistance == 0)
            {
                _isDown = true;
            }
        }

        var pos = transform.position;
        _minY = pos.y - downDistance;
        _maxY = pos.y + upDistance;
    }

    // ReSharper disable once InheritdocConsiderUsage
    public override bool Update(float deltaTime)
    {
        // Zero means all legs are done. A negative count is never decremented, so it keeps
        // looping.
        if (_remainCount == 0)
        {
            return true;
        }

        var pos = _transform.position;

        if (_isDown)
        {
            pos.y -= _speed * deltaTime;
            if (pos.y <= _minY)
            {
                if (_isSnap)
                {
                    pos.y = _minY;
                }
                else
                {
                    // The overshoot is mirrored back above the limit. With _minY 0 and y reaching
                    // -0.2, y becomes 0.2.
                    pos.y = _minY + (_minY - pos.y);
                }
                _isDown = false;
                if (_remainCount > 0)
                {
                    --_remainCount;
                }
            }
        }
        else
        {
            pos.y += _speed * deltaTime;
            if (pos.y >= _maxY)
            {
                if (_isSnap)
                {
                    pos.y = _maxY;
                }
                else
                {
                    pos.y = _maxY - (pos.y - _maxY);
                }
                _isDown = true;
                if (_remainCount > 0)
                {
                    --_remainCount;
                }
            }
        }

        _transform.position = pos;
        return _remainCount == 0;
    }

    public static void OnDrawGizmos(Vector3 position, float downDistance, float upDistance)
    {
        var minY = position.y - downDistance;
        var maxY = position.y + upDistance;

        GizmosHelper.DrawVLine(position.x, position.y, minY, Color.blue);
        GizmosHelper.DrawVLine(position.x, position.y, maxY, Color.green);
    }
}
