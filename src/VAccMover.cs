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
        // Acceleration is added each frame regardless of deltaTime.
        _speed += _acc;
        _deltaY = _dirY * _speed * deltaTime;
    }
}
