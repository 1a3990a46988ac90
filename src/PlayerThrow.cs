using UnityEngine;

/// <summary>
/// Throws the grabbed enemy the chosen way: he turns to it, lets the enemy fly at ThrowBulletTime,
/// may act again after ThrowReadyTime and stands after ThrowTime.
/// </summary>
public class PlayerThrow : PlayerAgent
{
    private bool _thrown;

    public override PlayerState State { get { return PlayerState.Throw; } }

    public override void OnEnter()
    {
        _player.Direction = _player.ThrowDirection;
        _player.StopMove();
        _player.AnimationTrigger = TriggerHelper.Throw;
        EffectManager.PlayEffect(_config.ThrowAttackEffects[GamePrefs.HoldThrowLevel - 1], _player.transform);
        SoundManager.PlaySound(SoundID.PlayerThrow);
        _time = 0;
        _thrown = false;
    }

    /// <summary>
    /// Cut short before the release, the enemy is thrown anyway so it is not left held.
    /// </summary>
    public override void OnExit()
    {
        if (!_thrown && _player.GrabbedEnemy != null)
        {
            _thrown = true;
            _player.ThrowEnemy();
        }
    }

    public override void OnUpdate()
    {
        _time += Time.deltaTime;
        if (!_thrown && _time >= _config.ThrowBulletTime)
        {
            _thrown = true;
            _player.ThrowEnemy();
        }
        if (_time >= _config.ThrowReadyTime && (_player.ExecActionButton() || _player.ExecNavigationButton()))
        {
            return;
        }
        if (_time >= _config.ThrowTime)
        {
            _player.OnStand();
        }
    }
}
