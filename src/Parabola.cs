/*
 * A serializable, read-only set of jump values (height, horizontal speed and vertical speed) that
 * MoveHelper hands to the parabola mover. The parameterless constructor leaves all three at zero.
 */
using System;
using UnityEngine;

[Serializable]
public class Parabola
{
    [SerializeField]
    private float _height;
    [SerializeField]
    private float _speedX;
    [SerializeField]
    private float _speedY;

    public Parabola()
    {
    }
    public Parabola(float height, float speedX, float speedY)
    {
        _height = height;
        _speedX = speedX;
        _speedY = speedY;
    }

    public float Height
    {
        get { return _height; }
    }

    public float SpeedX
    {
        get { return _speedX; }
    }

    public float SpeedY
    {
        get { return _speedY; }
    }
}
