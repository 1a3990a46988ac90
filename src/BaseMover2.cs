/*
 * A mover variant that splits its running state into finished and playing. A subclass calls Play
 * to start and writes DeltaX and DeltaY in OnUpdate. When it sets Finished to true, playing stops
 * as well. Update runs OnUpdate only while playing.
 */
using UnityEngine;

public class BaseMover2
{
    private float _deltaX;
    private float _deltaY;

    private bool _isFinished;
    private bool _isPlaying;

    /// <summary>
    /// Created lazily on the first read of Default and shared after that.
    /// </summary>
    private static BaseMover2 _default;

    public static BaseMover2 Default
    {
        get
        {
            if (_default == null)
            {
                _default = new BaseMover2();
            }
            return _default;
        }
    }

    public float DeltaX
    {
        get
        {
            return _deltaX;
        }
        protected set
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
        protected set
        {
            _deltaY = value;
        }
    }

    public bool Finished
    {
        get
        {
            return _isFinished;
        }
        protected set
        {
            _isFinished = value;
            if (_isFinished)
            {
                _isPlaying = false;
            }
        }
    }

    protected void Play()
    {
        _deltaX = _deltaY = 0f;

        _isFinished = false;
        _isPlaying = true;
    }

    /// <summary>
    /// Clears only the playing flag, so Finished stays false after an external stop.
    /// </summary>
    public void Stop()
    {
        _isPlaying = false;
    }

    public bool Update(float deltaTime)
    {
        if (_isPlaying)
        {
            // Zeroed every frame so that the returned flag reflects only this frame's writes.
            _deltaX = _deltaY = 0f;

            OnUpdate(deltaTime);

            return _deltaX != 0f || _deltaY != 0f;
        }
        return false;
    }

    protected virtual void OnUpdate(float deltaTime)
    {
    }
}
