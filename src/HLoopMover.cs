/*
 * Moves a transform left and right between two x limits set around its position when Construct
 * runs, turning around at each limit. Update shifts x by speed times delta time. On crossing a
 * limit it either snaps to the limit or reflects the overshoot back inside, then flips direction.
 * A positive count sets how many legs run before Update returns true, and the default -1 loops
 * without end. OnDrawGizmos draws the left span in blue and the right span in green.
 */
using DG.Tweening;
using UnityEngine;

public class HLoopMover : Mover
{
    // ReSharper disable InconsistentNaming
    private float _speed;
    private bool _isLeft;
    private bool _isSnap;
    private int _remainCount;
    private float _minX;
    private float _maxX;
    // ReSharper restore InconsistentNaming

    public void Construct(Transform transform, float speed, float leftDistance, float rightDistance, bool isLeft,
        bool isSnap, int count = -1)
    {
        _transform = transform;
        _speed = speed;
        _isLeft = isLeft;
        _isSnap = isSnap;
        _remainCount = count;

        // If the starting side has a zero distance, the first leg goes to the other side instead.
        if (_isLeft)
        {
            if (leftDistance == 0)
            {
                _isLeft = false;
            }
        }
        else
        {
            if (rightDistance == 0)
            {
                _isLeft = true;
            }
        }

        var pos = transform.position;
        _minX = pos.x - leftDistance;
        _maxX = pos.x + rightDistance;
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

        if (_isLeft)
        {
            pos.x -= _speed * deltaTime;
            if (pos.x <= _minX)
            {
                if (_isSnap)
                {
                    pos.x = _minX;
                }
                else
                {
                    // The overshoot is mirrored back inside the limit. With _minX 0 and x reaching
                    // -0.3, x becomes 0.3.
                    pos.x = _minX + (_minX - pos.x);
                }
                _isLeft = false;
                if (_remainCount > 0)
                {
                    --_remainCount;
                }
            }
        }
        else
        {
            pos.x += _speed * deltaTime;
            if (pos.x >= _maxX)
            {
                if (_isSnap)
                {
                    pos.x = _maxX;
                }
                else
                {
                    pos.x = _maxX - (pos.x - _maxX);
                }
                _isLeft = true;
                if (_remainCount > 0)
                {
                    --_remainCount;
                }
            }
        }

        _transform.position = pos;
        return _remainCount == 0;
    }

    public static void OnDrawGizmos(Vector3 position, float leftDistance, float rightDistance)
    {
        var minX = position.x - leftDistance;
        var maxX = position.x + rightDistance;

        GizmosHelper.DrawHLine(position.x, minX, position.y, Color.blue);
        GizmosHelper.DrawHLine(position.x, maxX, position.y, Color.green);
    }
}
