/*
 * Describes a symmetric jump arc by its full horizontal distance, its apex height and its
 * horizontal speed. The apex lies at half the distance, and every height follows 4h·u(1−u) with u
 * = x / distance. It derives the matching vertical speed, finds the x where the falling side
 * reaches a given height, and walks the rising half from the start to the apex, or the falling
 * side from the apex to an end point. The walks report each point through a callback that can stop
 * the walk by returning false, or write the points into arrays. It also caches a packed integer
 * id.
 */
using System;
using UnityEngine;

[Serializable]
public class Parabola2
{
    // ReSharper disable InconsistentNaming
    [SerializeField]
    private float _distance;
    [SerializeField]
    private float _height;
    [SerializeField]
    private float _speedX;
    /// <summary>
    /// Cached result of Id. -1 marks it as not yet computed, and only ResetId sets it back.
    /// </summary>
    private int _id = -1;
    // ReSharper restore InconsistentNaming

    public Parabola2()
    {
        _distance = 1f;
        _height = 1f;
        _speedX = 1f;
    }

    public Parabola2(float distance, float height, float speedX)
    {
        _distance = distance;
        _height = height;
        _speedX = speedX;
    }

    public int Id
    {
        get
        {
            if (_id < 0)
            {
                var x = (int)(_distance * 100);
                var y = (int)(_height * 100);
                var z = (int)(_speedX * 100);
                // Packs the values at 0.01 resolution, for example 1, 1, 1 gives 100 + 10000 +
                // 1000000. Different shapes can give the same id. The sign bit is cleared, so a sum past
                // the int range still gives an id that is kept.
                _id = (x + y * y + z * z * z) & int.MaxValue;
            }
            return _id;
        }
    }

    public void ResetId()
    {
        _id = -1;
    }

    public float Distance
    {
        get { return _distance; }
    }

    public float Height
    {
        get { return _height; }
    }

    public float SpeedX
    {
        get { return _speedX; }
    }

    /// <summary>
    /// The rate of the curve parameter that runs from 0 to the height, chosen so the apex is
    /// reached after half the distance. With distance 4, height 2 and speed 1 it is 0.5, so half
    /// the height takes 2 seconds while x covers 2.
    /// </summary>
    public float SpeedY
    {
        get { return _speedX * _height / _distance; }
    }

    /// <summary>
    /// Returns the world x where the falling side of the arc reaches height y. With isUp false,
    /// startPos is taken as the apex.
    /// </summary>
    public float GetX(Vector3 startPos, HDirection direction, bool isUp, float y)
    {
        var deltaY = y - startPos.y;
        var sign = direction.Sign();

        if (isUp)
        {
            // 本身就是抛物线向上的第一个部分
        }
        else
        {
            // 先计算向上部分
            startPos.x -= sign * _distance * 0.5f;
            // Moves from the apex back to the jump's start point and solves from there.
            startPos.y -= _height;
            return GetX(startPos, direction, true, y);
        }

        // 向上
        if (deltaY == 0f)
        {
            // At the start height the answer is the landing point, a full distance away.
            return startPos.x + sign * _distance;
        }
        // Takes the upper root of 4h·u(1−u) = deltaY, which lies on the falling side; _speedX /
        // SpeedY equals distance / height. With distance 4, height 2 and deltaY 1.5 the offset is
        // 1 × (2 + 1) = 3. A y above the apex gives the square root no real value.
        return startPos.x + sign * _speedX / SpeedY * (_height + Mathf.Sqrt(_height * (_height - deltaY))) * 0.5f;
    }

    /// <summary>
    /// Walks the rising half in x steps of stepX, signed by direction. The start point is skipped
    /// when skipFirst is true, and the walk stops when the callback returns false. The apex is
    /// always the last point reported, and its callback result is ignored.
    /// </summary>
    public void TraverseUp(HDirection direction, float stepX, bool skipFirst, Func<float, float, bool> callback)
    {
        if (!skipFirst && !callback(0f, 0f))
        {
            return;
        }

        var sign = direction.Sign();
        var speedX = sign * _speedX;
        var speedY = SpeedY;
        // The time needed to cover stepX, which advances the curve parameter by SpeedY times that
        // time.
        var time = stepX / _speedX;

        var x = 0f;
        var y = 0f;
        while (true)
        {
            x += speedX * time;
            y += speedY * time;
            var ratio = y / _height;

            // A ratio of 0.5 is the apex, so the exact apex point replaces the overshooting step.
            if (ratio >= 0.5f)
            {
                callback(sign * _distance * 0.5f, _height);
                break;
            }

            if (!callback(x, _height * 4f * ratio * (1 - ratio)))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Walks the rising half so that consecutive points differ by at most stepX in x and at most
    /// stepY in height. The callback can stop the walk early, and the apex ends it.
    /// </summary>
    public void TraverseUp(HDirection direction, float stepX, float stepY, bool skipFirst, Func<float, float, bool> callback)
    {
        if (!skipFirst && !callback(0f, 0f))
        {
            return;
        }

        var sign = direction.Sign();
        // The slope at the start is vx = 2h / distance, so the height is vx·x·(2 − vx·x/h), the
        // same curve as 4h·u(1−u). With distance 4 and height 2, vx is 1 and x = 1 gives 1.5.
        var vx = 2 * SpeedY / _speedX;
        var halfX = _distance * 0.5f;
        var height = _height;

        float x = 0;
        float y = 0;
        var prevY = y;
        while (true)
        {
            x += stepX;
            y = vx * x * (2f - vx * x / _height);
            // If a stepX move rises more than stepY, the height is capped at prevY + stepY and x
            // is found from the lower root of the curve. In the example, stepY 0.5 gives y 0.5 and
            // x = 2 − √3 ≈ 0.27.
            if (y - prevY > stepY)
            {
                y = prevY + stepY;
                x = (height - Mathf.Sqrt(height * (height - y))) / vx;
            }

            // Reaching half the distance or the full height snaps the last point to the apex.
            if (x >= halfX || y >= height)
            {
                callback(sign * _distance * 0.5f, _height);
                break;
            }

            if (!callback(sign * x, y))
            {
                break;
            }

            prevY = y;
        }
    }

    /// <summary>
    /// Does the same walk as the callback version but stores the points. The arrays must hold every
    /// point, including the start and the apex, and the number of points written is returned.
    /// </summary>
    public int TraverseUp(HDirection direction, float stepX, float stepY, bool skipFirst, float[] xs, float[] ys)
    {
        var index = 0;
        if (!skipFirst)
        {
            xs[index] = 0;
            ys[index] = 0;
            ++index;
        }

        var sign = direction.Sign();
        var vx = 2 * SpeedY / _speedX;
        var halfX = _distance * 0.5f;
        var height = _height;

        float x = 0;
        float y = 0;
        var prevY = y;
        while (true)
        {
            x += stepX;
            y = vx * x * (2f - vx * x / _height);
            if (y - prevY > stepY)
            {
                y = prevY + stepY;
                x = (height - Mathf.Sqrt(height * (height - y))) / vx;
            }

            if (x >= halfX || y >= height)
            {
                xs[index] = sign * _distance * 0.5f;
                ys[index] = _height;
                ++index;
                break;
            }

            xs[index] = sign * x;
            ys[index] = y;
            ++index;
            prevY = y;
        }
        return index;
    }

    /// <summary>
    /// Walks the falling side from the apex, with points relative to the apex, toward (endX, endY).
    /// x moves in stepX steps in the sign of endX. The walk ends once x reaches or passes endX,
    /// reporting the end point, whatever the height is at that moment.
    /// </summary>
    public void TraverseDown(float endX, float endY, float stepX, bool skipFirst, Func<float, float, bool> callback)
    {
        if (!skipFirst && !callback(0, 0))
        {
            return;
        }

        var speedX = Mathf.Sign(endX) * _speedX;
        var speedY = -SpeedY;
        var time = stepX / _speedX;

        var x = 0f;
        // Starting the parameter at half the height puts the walk at the apex. The parameter then
        // decreases, and because the curve is symmetric it traces the falling heights.
        var y = _height * 0.5f;
        while (true)
        {
            x += speedX * time;
            y += speedY * time;

            if (endX > 0)
            {
                if (x >= endX)
                {
                    callback(endX, endY);
                    break;
                }
            }
            else
            {
                if (x <= endX)
                {
                    callback(endX, endY);
                    break;
                }
            }

            var ratio = y/_height;
            // Heights are reported relative to the apex, so every reported height is at most zero.
            // With distance 4, height 2 and stepX 1, the first point is (1, -0.5).
            if (!callback(x, _height * 4f * ratio * (1 - ratio) - _height))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Walks the falling side with points relative to the apex, spaced at most stepX in x and at
    /// most stepY in drop. It ends at (endX, endY) once x passes the end or the height falls to
    /// endY.
    /// </summary>
    public void TraverseDown(float endX, float endY, float stepX, float stepY, bool skipFirst, Func<float, float, bool> callback)
    {
        if (!skipFirst && !callback(0f, 0f))
        {
            return;
        }

        var sign = Mathf.Sign(endX);
        var vx = 2 * SpeedY / _speedX;
        var halfX = _distance * 0.5f;
        var height = _height;

        // The stop limits are expressed from the jump's start point, where the walk computes its
        // values.
        var sx = halfX + Mathf.Abs(endX);
        var sy = height + endY;

        float x = halfX;
        float y = height;
        var prevY = y;
        while (true)
        {
            x += stepX;
            y = vx * x * (2f - vx * x / _height);
            if (prevY - y > stepY)
            {
                y = prevY - stepY;
                // A drop larger than stepY is capped, and x is found from the upper root, which
                // lies on the falling side.
                x = (height + Mathf.Sqrt(height * (height - y))) / vx;
            }

            if (x >= sx || y <= sy)
            {
                callback(endX, endY);
                break;
            }

            // Converts back to the apex frame, mirrored to the side of endX.
            if (!callback(sign * (x - halfX), y - height))
            {
                break;
            }

            prevY = y;
        }
    }

    /// <summary>
    /// Does the same walk as the callback version but stores the points. The arrays must hold every
    /// point, including the start and the end, and the number of points written is returned.
    /// </summary>
    public int TraverseDown(float endX, float endY, float stepX, float stepY, bool skipFirst, float[] xs, float[] ys)
    {
        var index = 0;
        if (!skipFirst)
        {
            xs[index] = 0;
            ys[index] = 0;
            ++index;
        }

        var sign = Mathf.Sign(endX);
        var vx = 2 * SpeedY / _speedX;
        var halfX = _distance * 0.5f;
        var height = _height;

        var sx = halfX + Mathf.Abs(endX);
        var sy = height + endY;

        float x = halfX;
        float y = height;
        var prevY = y;
        while (true)
        {
            x += stepX;
            y = vx * x * (2f - vx * x / _height);
            if (prevY - y > stepY)
            {
                y = prevY - stepY;
                x = (height + Mathf.Sqrt(height * (height - y))) / vx;
            }

            if (x >= sx || y <= sy)
            {
                xs[index] = endX;
                ys[index] = endY;
                ++index;
                break;
            }

            xs[index] = sign * (x - halfX);
            ys[index] = y - height;
            ++index;
            prevY = y;
        }
        return index;
    }
}
