/*
 * Moves along a jump arc by advancing a parameter _curY at _speedY. The parameter maps to the
 * height 4h·r(1−r), with r = _curY / h, which rises from 0 to h at r 0.5 and returns to 0 at r 1.
 * Each OnUpdate emits the change in height since the last frame as _deltaY, moves x at a constant
 * _speedX, and sets _dirY from the sign of that change. The JumpUp and JumpDown overloads differ
 * only in where the parameter and the previous height start.
 */
using DG.Tweening;
using UnityEngine;

public class ParabolaMover : BaseMover
{
    // ReSharper disable InconsistentNaming
    private float _height;
    private float _speedX;
    private float _speedY;

    private float _curY;
    private float _prevY;
    // ReSharper restore InconsistentNaming

    public float Height
    {
        set { _height = value; }
    }

    public float SpeedY
    {
        set { _speedY = value; }
    }

    public void JumpUp(Parabola2 parabola)
    {
        JumpUp(parabola.Height, parabola.SpeedX, parabola.SpeedY);
    }

    public void JumpUp(Parabola2 parabola, float top)
    {
        JumpUp(parabola.Height, parabola.SpeedX, parabola.SpeedY, parabola.Height - top);
    }

    public void JumpDown(Parabola2 parabola)
    {
        JumpDown(parabola.Height, parabola.SpeedX, parabola.SpeedY);
    }

    // ReSharper disable once InheritdocConsiderUsage
    // ReSharper disable once MemberCanBePrivate.Global
    public void JumpUp(float height, float speedX, float speedY)
    {
        _height = height;
        _speedX = speedX;
        _speedY = speedY;

        _curY = 0f;
        _prevY = 0f;
        _dirY = 1f;

        Finished = false;
    }

    public void JumpUp(float height, float speedX, float speedY, float y)
    {
        _height = height;
        _speedX = speedX;
        _speedY = speedY;

        // 解方程 y = 4h * t * (1-t)
        var a = 4 * height;
        // Solves 4h·t² − 4h·t + y = 0 and takes the smaller root, which lies on the rising half.
        // With height 2 and y 1.5, t is 0.25, so _curY starts at 0.5.
        var b = -4 * height;
        var c = y;
        var delta = b * b - 4 * a * c;
        var t = (-b - Mathf.Sqrt(delta)) / (2 * a);

        _curY = _height * t;
        _prevY = y;
        _dirY = 1f;

        Finished = false;
    }

    public void JumpDown(float height, float speedX, float speedY)
    {
        _height = height;
        _speedX = speedX;
        _speedY = -speedY;

        // Starting the parameter at half the height places the arc at its apex, and _prevY equals
        // the height so the first step is measured from there. The negated speed runs the
        // parameter back down.
        _curY = _height * 0.5f;
        _prevY = _height;
        _dirY = -1f;

        Finished = false;
    }

    // ReSharper disable once InheritdocConsiderUsage
    protected override void OnUpdate(float deltaTime)
    {
        _deltaX = _dirX * _speedX * deltaTime;
        _curY += _speedY * deltaTime;

        var ratio = _curY / _height;
        var y = _height * 4f * ratio * (1 - ratio);
        _deltaY = y - _prevY;
        _prevY = y;
        _dirY = _deltaY < 0 ? -1 : 1;
    }
}
