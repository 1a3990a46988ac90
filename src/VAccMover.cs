using DG.Tweening;
using UnityEngine;

public class VAccMover : BaseMover
{
    // ReSharper disable InconsistentNaming
    private float _speed;
    private float _acc;
    // ReSharper restore InconsistentNaming

    public void Move(float speed, float acc)
    {
        _speed = speed;
        _acc = acc;

        Finished = false;
    }

    // ReSharper disable once InheritdocConsiderUsage
    protected override void OnUpdate(float deltaTime)
    {
        // Acceleration is per second, so the motion does not depend on the frame rate.
        _speed += _acc * deltaTime;
        _deltaY = _dirY * _speed * deltaTime;
    }
}
