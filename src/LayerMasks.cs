/*
 * Caches layer lookups once: the first two fields are layer indices from NameToLayer, while the
 * rest are GetMask bitmasks with one bit set per named layer.
 */
using UnityEngine;

public static class LayerMasks
{
    public static readonly int LayerIgnoreItemAndBullet = LayerMask.NameToLayer("IgnoreItemAndBullet");
    public static readonly int LayerIgnoreAll = LayerMask.NameToLayer("TransparentFX");

    public static readonly int Enemy = LayerMask.GetMask("Enemy");
    public static readonly int EnemyBullet = LayerMask.GetMask("EnemyBullet");

    public static readonly int DefaultOrPlatform = LayerMask.GetMask("Default", "Platform");
    public static readonly int DefaultOrEnemy = LayerMask.GetMask("Default", "Enemy");
}
