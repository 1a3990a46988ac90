/// <summary>
/// Bundles a ground attack's sound, animation trigger, effect and bullet objects, and attack data.
/// </summary>
public struct GroundAttackData
{
    public SoundID soundID;
    public int animationTrigger;
    public UnityEngine.GameObject effect;
    public UnityEngine.GameObject bullet;
    public AttackData attackData;
}
