/*
 * A horizontal mover that covers a set distance at a signed speed, then finishes, and writes each
 * frame's step to DeltaX. The three-argument Play turns a start x and an end x into a distance and
 * a speed whose sign points from start to end.
 */
using DG.Tweening;
using UnityEngine;

public class HByMover2 : BaseMover2
{
    // ReSharper disable InconsistentNaming
    private float _distance;
    private float _speed;

    private float _currentDistance;
    // ReSharper restore InconsistentNaming

    public void Play(float distance, float speed)
    {
        _distance = distance;
        _speed = speed;
        _currentDistance = 0f;

        Play();

        // Finished is set after the base Play call, so a zero or negative distance is marked done
        // before any update.
        if (distance <= 0f)
        {
            Finished = true;
        }
    }

    public void Play(float start, float end, float speed)
    {
        // For example, start 5, end 2 and speed 3 give a distance of 3 at speed -3.
        if (start < end)
        {
            Play(end - start, speed);
        }
        else
        {
            Play(start - end, -speed);
        }
    }

    // ReSharper disable once InheritdocConsiderUsage
    protected override void OnUpdate(float deltaTime)
    {
        var deltaX = _speed * deltaTime;
        if (deltaX < 0f)
        {
            _currentDistance -= deltaX;
            if (_currentDistance >= _distance)
            {
                // The step is cut back by the overshoot so the distance travelled ends exactly at
                // _distance.
                deltaX += _currentDistance - _distance;
                Finished = true;
            }
        }
        else if (deltaX > 0f)
        {
            _currentDistance += deltaX;
            if (_currentDistance >= _distance)
            {
                deltaX -= _currentDistance - _distance;
                Finished = true;
            }
        }
        DeltaX = deltaX;
    }
}
