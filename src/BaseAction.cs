using UnityEngine;

/// <summary>
/// A timed step run on a GameObject: Play starts it, each Update advances it and returns true once
/// it has finished.
/// </summary>
public abstract class BaseAction
{
    public abstract void Play(GameObject target);

    /// <summary>
    /// Puts the target back as it was at Play; actions that move nothing keep this default.
    /// </summary>
    public virtual void Reset()
    {
    }

    /// <summary>
    /// Ends the action at once; forceEnd also applies its final effect.
    /// </summary>
    public abstract void Stop(bool forceEnd = false);

    public abstract bool IsFinished();

    public abstract bool Update(float deltaTime);
}
