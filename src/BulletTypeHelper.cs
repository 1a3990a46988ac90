public static class BulletTypeHelper
{
    /// <summary>
    /// Every value from EnemyBullet up belongs to the enemies.
    /// </summary>
    public static bool IsEnemyBullet(this BulletType type)
    {
        return type >= BulletType.EnemyBullet;
    }
}
