using UnityEngine;

/// <summary>
/// Velocity of a small body (bomb, pickup): gravity and air drag in the air, ground drag on the
/// ground, and a bounce on each landing that keeps BounceMagnitude of the fall speed. Contacts come
/// from a CollisionHandler2, which also stops the velocity at solid sides.
/// </summary>
public class PhysicsMovement2 : ICollisionListener
{
    /// <summary>
    /// A bounce slower than this ends on the ground.
    /// </summary>
    private static readonly float RestSpeed = 0.5f;

    public float VelX;
    public float VelY;

    private float _bounceMagnitude;
    private float _groundDrag;
    private float _airDrag;
    private float _gravityScale = 1;
    private int _groundCount;

    public float BounceMagnitude { set { _bounceMagnitude = value; } }
    public float GroundDrag { set { _groundDrag = value; } }
    public float AirDrag { set { _airDrag = value; } }
    public float GravityScale { set { _gravityScale = value; } }

    /// <summary>
    /// True while the body touches the top of something solid.
    /// </summary>
    public bool IsGrounded { get { return _groundCount > 0; } }

    /// <summary>
    /// Advances the velocity by one frame; drag takes drag * deltaTime of the horizontal speed.
    /// </summary>
    public void OnUpdate()
    {
        float deltaTime = Time.deltaTime;
        if (IsGrounded)
        {
            VelX *= Mathf.Clamp01(1f - _groundDrag * deltaTime);
        }
        else
        {
            VelY += Physics2D.gravity.y * _gravityScale * deltaTime;
            VelX *= Mathf.Clamp01(1f - _airDrag * deltaTime);
        }
    }

    public void OnEnterBottom(Collider2D col)
    {
        _groundCount++;
        if (VelY < 0)
        {
            VelY = -VelY * _bounceMagnitude;
            if (VelY < RestSpeed)
            {
                VelY = 0;
            }
        }
    }

    public void OnEnterTop(Collider2D col)
    {
        if (VelY > 0)
        {
            VelY = 0;
        }
    }

    public void OnEnterRight(Collider2D col)
    {
        if (VelX > 0)
        {
            VelX = -VelX * _bounceMagnitude;
        }
    }

    public void OnEnterLeft(Collider2D col)
    {
        if (VelX < 0)
        {
            VelX = -VelX * _bounceMagnitude;
        }
    }

    public void OnExitBottom(Collider2D col)
    {
        _groundCount--;
    }

    public void OnExitTop(Collider2D col)
    {
    }

    public void OnExitRight(Collider2D col)
    {
    }

    public void OnExitLeft(Collider2D col)
    {
    }
}
