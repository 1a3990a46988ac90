/*
 * A constant-velocity mover. Move sets per-second speeds and clears Finished, and each OnUpdate
 * turns them into this frame's steps; only the x step is signed by _dirX.
 */
using DG.Tweening;
using UnityEngine;

public class LinearMover : BaseMover
{
    // ReSharper disable InconsistentNaming
    private float _speedX;
    private float _speedY;
    // ReSharper restore InconsistentNaming

    public void Move(float speedX, float speedY)
    {
        _speedX = speedX;
        _speedY = speedY;

        Finished = false;
    }

    // ReSharper disable once InheritdocConsiderUsage
    protected override void OnUpdate(float deltaTime)
    {
        _deltaX = _dirX * _speedX * deltaTime;
        _deltaY = _speedY * deltaTime;
    }
}
