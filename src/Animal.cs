using UnityEngine;

/// <summary>
/// Creature enemy: it starts standing on the platform below its spawn point, unless SnapGround is
/// off (a worm hangs on its thread).
/// </summary>
public abstract class Animal : Enemy
{
    protected virtual bool SnapGround { get { return true; } }

    /// <summary>
    /// A creature is stunned by a hit, never knocked down.
    /// </summary>
    public override bool Fallable { get { return false; } }

    protected override void OnStart()
    {
        if (SnapGround)
        {
            AttachPlatform(transform.position.x, transform.position.y);
        }

        base.OnStart();
    }
}
