using UnityEngine;

/// <summary>
/// Moves _transform a step per Update call; Update returns true once the motion has finished.
/// </summary>
public abstract class Mover
{
    protected Transform _transform;

    public abstract bool Update(float deltaTime);
}
