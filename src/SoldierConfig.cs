using UnityEngine;

/// <summary>
/// Settings asset of a soldier enemy for one level and difficulty, handed out by ConfigFactory.
/// </summary>
public class SoldierConfig : ScriptableObject
{
    /// <summary>
    /// Health handed to the base class through ConfigHp.
    /// </summary>
    [SerializeField] private int _totalHP;

    [SerializeField] private float _stunTime;

    [Space(10)] [SerializeField] private EnemyItem _item;

    /// <summary>
    /// It chases the hero once he is inside this box, in front of it.
    /// </summary>
    [SerializeField] private DetectRange _detectRange;

    /// <summary>
    /// It attacks once the hero is inside this box.
    /// </summary>
    [SerializeField] private AttackRange _attackRange;

    [SerializeField] private EnemyAttackType _attackType;

    /// <summary>
    /// Seconds from one attack to the next, and from its start to the first.
    /// </summary>
    [SerializeField] private float _attackDelay = 1;

    /// <summary>
    /// Seconds of the wind-up of a Prepare attack before its strike.
    /// </summary>
    [SerializeField] private float _prepareTime;

    /// <summary>
    /// How far a Walk or Roll attack takes it back from the hero.
    /// </summary>
    [SerializeField] private float _retreatDistance;

    [SerializeField] private float _walkSpeed = 1;

    [SerializeField] private float _rollSpeed = 1;

    /// <summary>
    /// Speed of its drop when it appears by falling.
    /// </summary>
    [SerializeField] private float _fallSpeed = 1;

    public int TotalHP => _totalHP;

    public float StunTime => _stunTime;

    public EnemyItem Item => _item;

    public DetectRange DetectRange => _detectRange;

    public AttackRange AttackRange => _attackRange;

    public EnemyAttackType AttackType => _attackType;

    public float AttackDelay => _attackDelay;

    public float PrepareTime => _prepareTime;

    public float RetreatDistance => _retreatDistance;

    public float WalkSpeed => _walkSpeed;

    public float RollSpeed => _rollSpeed;

    public float FallSpeed => _fallSpeed;
}
