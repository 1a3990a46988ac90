using UnityEngine;

/// <summary>
/// The melee combo. Each hit plays its animation, effect and sound, fires its ground bullet at
/// BulletTime and ends at ReadyTime: an attack pressed meanwhile goes on to the next hit (up to the
/// level's TotalHit), any other kept press runs, or he stands.
/// </summary>
public class PlayerGroundAttack : PlayerAgent
{
    private GroundAttackLevelData _data;
    /// <summary>
    /// The current hit, 1-based; 0 between combos.
    /// </summary>
    private int _hit;
    private bool _fired;

    public override PlayerState State { get { return PlayerState.GroundAttack; } }

    public override bool GroundAttackEnabled { get { return _hit < _data.TotalHit; } }

    /// <summary>
    /// Entered again by the next hit of the combo (SetAgent restarts the same agent).
    /// </summary>
    public override void OnEnter()
    {
        if (_hit == 0)
        {
            _data = GroundAttackLevelData.Get(_config, GamePrefs.GroundAttackLevel);
        }
        _hit++;
        _time = 0;
        _fired = false;

        GroundAttackData data = _data.GetAttackData(_hit);
        _player.StopMove();
        _player.AnimationTrigger = data.animationTrigger;
        EffectManager.PlayEffect(data.effect, _player.transform);
        SoundManager.PlaySound(data.soundID);
    }

    public override void OnExit()
    {
        _hit = 0;
    }

    public override void OnUpdate()
    {
        GroundAttackData data = _data.GetAttackData(_hit);
        _time += Time.deltaTime;
        if (!_fired && _time >= data.attackData.BulletTime)
        {
            _fired = true;
            Fire(data);
        }
        if (_time >= data.attackData.ReadyTime && !_player.ExecActionButton())
        {
            _player.OnStand();
        }
    }

    /// <summary>
    /// The last hit is critical, hits harder and shakes the camera.
    /// </summary>
    private void Fire(GroundAttackData data)
    {
        bool isLast = _hit == _data.TotalHit;
        GameObject damageEffect = isLast ? _config.GroundAttackLastDamageEffect : _config.AttackDamageEffect;
        ReportKills(BulletManager.CreatePlayerBullet(data.bullet, _player, _player.transform.position, _player.Direction,
            _player.GetGroundAttackDamage(_hit), damageEffect, false, false, isLast));
        if (isLast)
        {
            _player.PlayHorizontalShake();
        }
    }
}
