/*
 * Moves a transform back and forth along a straight line tilted by an angle, between a down end
 * and an up end on either side of its position. Construct sets the transform, caches the sine and
 * cosine of the angle and fixes both ends from the position at that moment. Each Update steps
 * toward the current end at the given speed, turns around on reaching it and counts down the
 * remaining legs; the default count of -1 loops forever. OnDrawGizmos draws the same two segments
 * from plain values.
 */
using DG.Tweening;
using UnityEngine;

public class DLoopMover : Mover
{
    // ReSharper disable InconsistentNaming
    private float _speed;
    private bool _isDown;
    private bool _isSnap;
    private int _remainCount;

    private float _sin, _cos;
    private Vector3 _downPos, _upPos;
    // ReSharper restore InconsistentNaming

    public void Construct(Transform transform, float speed, float angle,
        float downDistance, float upDistance, bool isDown, bool isSnap, int count = -1)
    {
        // Angles above 180 are folded by 180, which keeps the same line. For example, 270 becomes
        // 90, so the up end lies above the start rather than below it.
        if (angle > 180f)
        {
            angle -= 180f;
        }

        _transform = transform;
        _speed = speed;
        _isDown = isDown;
        _isSnap = isSnap;
        _remainCount = count;

        // If the chosen starting side has a zero distance, the first leg would end at once, so the
        // first leg goes to the other side.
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

        angle *= Mathf.Deg2Rad;
        _sin = Mathf.Sin(angle);
        _cos = Mathf.Cos(angle);

        // The ends are fixed from the position at this call, so later moves of the transform by
        // other code do not shift them. Both ends keep the current z.
        var pos = transform.position;
        _downPos.z = _upPos.z = pos.z;
        _downPos.x = pos.x - _cos * downDistance;
        _downPos.y = pos.y - _sin * downDistance;
        _upPos.x = pos.x + _cos * upDistance;
        _upPos.y = pos.y + _sin * upDistance;
    }

    // ReSharper disable once InheritdocConsiderUsage
    public override bool Update(float deltaTime)
    {
        // A count of zero means all legs are done. A negative count is never decremented below, so
        // it never reaches zero.
        if (_remainCount == 0)
        {
            return true;
        }

        var delta = _speed * deltaTime;
        var pos = _transform.position;

        if (_isDown)
        {
            // Distance is measured in the xy plane only.
            var distance = GetDistance(pos, _downPos);
            if (distance <= delta)
            {
                if (_isSnap)
                {
                    pos = _downPos;
                }
                else
                {
                    // Without snapping, the leftover step carries back along the line. With speed
                    // 2, delta time 0.5 and 0.25 left to the end, the transform ends 0.75 past the
                    // down end, heading up.
                    delta -= distance;
                    pos.x = _downPos.x + _cos * delta;
                    pos.y = _downPos.y + _sin * delta;
                }
                _isDown = false;
                // Each end that is reached uses up one leg of a positive count.
                if (_remainCount > 0)
                {
                    --_remainCount;
                }
            }
            else
            {
                pos.x -= _cos * delta;
                pos.y -= _sin * delta;
            }
        }
        else
        {
            var distance = GetDistance(pos, _upPos);
            if (distance <= delta)
            {
                if (_isSnap)
                {
                    pos = _upPos;
                }
                else
                {
                    delta -= distance;
                    pos.x = _upPos.x - _cos * delta;
                    pos.y = _upPos.y - _sin * delta;
                }
                _isDown = true;
                if (_remainCount > 0)
                {
                    --_remainCount;
                }
            }
            else
            {
                pos.x += _cos * delta;
                pos.y += _sin * delta;
            }
        }

        _transform.position = pos;
        return _remainCount == 0;
    }

    private float GetDistance(Vector3 pos1, Vector3 pos2)
    {
        var deltaX = pos2.x - pos1.x;
        var deltaY = pos2.y - pos1.y;
        return Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
    }

    /// <summary>
    /// Folds the angle as Construct does, draws the down segment in blue and the up segment in
    /// green, and then restores the previous Gizmos color.
    /// </summary>
    public static void OnDrawGizmos(Vector3 position, float angle,
        float downDistance, float upDistance)
    {
        if (angle > 180f)
        {
            angle -= 180f;
        }

        angle *= Mathf.Deg2Rad;
        var sin = Mathf.Sin(angle);
        var cos = Mathf.Cos(angle);

        var downPos = position;
        var upPos = position;
        downPos.x -= cos * downDistance;
        downPos.y -= sin * downDistance;
        upPos.x += cos * upDistance;
        upPos.y += sin * upDistance;

        var oldColor = Gizmos.color;
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(position, downPos);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(position, upPos);
        Gizmos.color = oldColor;
    }
}
