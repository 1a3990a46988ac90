using UnityEngine;

/// <summary>
/// A hazard of the map on the Obstacle layer: spikes, a hole, water or a slippery floor. The hero's
/// agent lets it act on him (OnEnterPlayer); enemies that enter it are hurt by it themselves. A
/// negative damage kills.
/// </summary>
public class ObstacleBehaviour : ObjectBehaviour
{
    [SerializeField] private ObstacleType _obstacleType;
    [SerializeField] private int _damage;

    public override ObjectType Type { get { return ObjectType.Obstacle; } }

    public ObstacleType ObstacleType { get { return _obstacleType; } }

    public int Damage { get { return _damage; } }

    /// <summary>
    /// A slippery floor makes the hero slide; the others hurt him and bounce him up
    /// (Player.OnHitSpike).
    /// </summary>
    public void OnEnterPlayer(Player player)
    {
        if (_obstacleType == ObstacleType.Slip)
        {
            player.OnSlip(_collider);
            return;
        }

        DamageData data = DamageData.Create(this, _damage, 0);
        player.OnHitSpike(data);
        data.ReturnToPool();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!col.IsEnemy() || _obstacleType == ObstacleType.Slip)
        {
            return;
        }

        Enemy enemy = col.GetComponent<Enemy>();
        if (enemy.Died || !enemy.CanBeDamagedByObstacle(this))
        {
            return;
        }

        bool kill = _damage < 0;
        DamageData data = DamageData.Create(this, kill ? enemy.Hp : _damage, 0, kill);
        enemy.OnDamaged(data);
        data.ReturnToPool();
    }
}
