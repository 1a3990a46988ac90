/// <summary>
/// A throw of a grabbed enemy (PlayerConfig.GetThrowData fills it): its flight arc, its slide after
/// landing, the hit it takes and the hit it gives the enemies on its way.
/// </summary>
public class ThrowData
{
    public Parabola2 Parabola;
    public float FallSlideDistance;
    public int Damage;
    public int Force;
    public int BulletDamage;
    public int BulletForce;
}
