/*
 * Holds one frame's movement step for a mover. Subclasses override OnUpdate to write DeltaX and
 * DeltaY. Callers invoke Update each frame and apply the deltas when it returns true. Directions
 * are stored as floats and converted to and from HDirection and VDirection through extension
 * methods.
 */
using UnityEngine;

public class BaseMover
{
    /// <summary>
    /// A shared instance in the default finished state, so its Update returns false until Finished
    /// is set to false.
    /// </summary>
    public static readonly BaseMover Null = new BaseMover();

    protected float _deltaX;
    protected float _deltaY;

    protected float _dirX;
    protected float _dirY;

    private bool _isFinished = true;

    public float DeltaX
    {
        get
        {
            return _deltaX;
        }
        set
        {
            _deltaX = value;
        }
    }

    public float DeltaY
    {
        get
        {
            return _deltaY;
        }
        set
        {
            _deltaY = value;
        }
    }

    public HDirection HDirection
    {
        get
        {
            return _dirX.ToHDirection();
        }
        set
        {
            _dirX = value.ToValue();
        }
    }

    public VDirection VDirection
    {
        get
        {
            return _dirY.ToVDirection();
        }
        set
        {
            _dirY = value.ToValue();
        }
    }

    public bool Finished
    {
        get
        {
            return _isFinished;
        }
        set
        {
            _isFinished = value;
        }
    }

    public bool MovingX
    {
        get
        {
            return (!_isFinished && _dirX != 0f);
        }
    }

    public void StopX()
    {
        _dirX = 0f;
    }

    public void StopY()
    {
        _dirY = 0f;
    }

    public void Stop()
    {
        _dirX = 0f;
        _dirY = 0f;

        _isFinished = true;
    }

    public bool Update(float deltaTime)
    {
        // A finished mover returns here before the zeroing below, so DeltaX and DeltaY keep
        // whatever the last running frame wrote.
        if (_isFinished)
        {
            return false;
        }

        // The deltas are zeroed before OnUpdate so that an override which writes nothing reports
        // no movement. The result is true only if some delta ended nonzero.
        _deltaX = 0f;
        _deltaY = 0f;

        OnUpdate(deltaTime);

        return (_deltaX != 0f || _deltaY != 0f);
    }

    protected virtual void OnUpdate(float deltaTime)
    {

    }
}
