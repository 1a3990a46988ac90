using UnityEngine;

/// <summary>
/// A plain enemy that stands on the ground, for scenes that need one to hit, grab or throw (the
/// game's own enemy kinds are prefabs whose classes are not in src/).
/// </summary>
public class StandingEnemy : Animal
{
    [SerializeField] private int _hp = 100;

    public override EnemyType EnemyType { get { return EnemyType.Wolf; } }

    public override EnemyItem DefaultItem { get { return new EnemyItem(ItemType.Coin, 1, 0); } }

    protected override int ConfigHp { get { return _hp; } }
}
