/// <summary>
/// Bullet kinds with spaced values: player bullets are 0 and enemy bullets are 100.
/// </summary>
public enum BulletType
{
    PlayerBullet = 0,
    EnemyBullet = 100,
}
