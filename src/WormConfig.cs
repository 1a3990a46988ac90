/*
 * Holds the tuned values a worm reads while running: hit points, stun duration, contact damage and
 * force, a speed for each direction, the bomb bullet prefab and the dropped item. All of them are
 * exposed through read-only properties.
 */
using UnityEngine;

public class WormConfig : ScriptableObject
{
    [SerializeField] private int _totalHP;

    [SerializeField] private float _stunTime;

    [SerializeField] private GameObject _bombBullet;

    [Space(10)] [SerializeField] private EnemyItem _item;

    [SerializeField] private int _damage = 1;

    [SerializeField] private int _force = 1;

    [SerializeField] private float _speedDown = 1;

    [SerializeField] private float _speedUp = 1;

    public int TotalHP => _totalHP;
    
    public int Damage => _damage;

    public int Force => _force;

    public float SpeedDown => _speedDown;
    
    public float SpeedUp => _speedUp;

    public float StunTime => _stunTime;

    public GameObject BombBullet => _bombBullet;

    public EnemyItem Item => _item;
}
