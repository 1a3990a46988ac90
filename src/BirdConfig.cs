using UnityEngine;

/// <summary>
/// Settings asset of a bird enemy for one level, handed out by ConfigFactory.
/// </summary>
public class BirdConfig : ScriptableObject
{
    /// <summary>
    /// Health handed to the base class through ConfigHp.
    /// </summary>
    [SerializeField] private int _totalHP;

    [SerializeField] private float _stunTime;

    [Space(10)] [SerializeField] private EnemyItem _item;

    [SerializeField] private float _flySpeed = 1;

    /// <summary>
    /// Speed of its dive at the hero.
    /// </summary>
    [SerializeField] private float _attackSpeed = 1;

    /// <summary>
    /// It dives once the hero is this far from it along x, or nearer.
    /// </summary>
    [SerializeField] private float _attackDistance = 1;

    /// <summary>
    /// Seconds it flies between dives.
    /// </summary>
    [SerializeField] private float _attackDelay = 1;

    public int TotalHP => _totalHP;

    public float StunTime => _stunTime;

    public EnemyItem Item => _item;

    public float FlySpeed => _flySpeed;

    public float AttackSpeed => _attackSpeed;

    public float AttackDistance => _attackDistance;

    public float AttackDelay => _attackDelay;
}
