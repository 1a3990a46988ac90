/*
 * OnEnter leaves the platform, starts the rise and picks the animation and effect for one of three
 * cases: a first jump, an attacking double jump or a plain double jump. OnUpdate counts time since
 * entry, fires the double-jump bullet at most once, and then hands over to the fall. An early
 * landing returns to standing. Navigation steers in the air, and action presses go to
 * Player.ExecActionButton.
 */
using UnityEngine;

/// <summary>
/// The rising half of a jump (or a double jump, which with the attack upgrade fires its bullet at
/// DoubleJumpBulletTime). At the peak, and not before JumpMinTime, it hands over to PlayerJumpDown.
/// </summary>
public class PlayerJumpUp : PlayerAgent
{
    private bool _bulletFired;

    public override PlayerState State { get { return PlayerState.JumpUp; } }

    public override void OnEnter()
    {
        _player.DetachPlatform();
        _player.JumpUp();
        _time = 0;

        bool attack = _player.IsDoubleJump && _player.DoubleJumpType == DoubleJumpType.Attack;
        // The flag starts true for every jump except the attacking double jump, so OnUpdate's fire
        // check never runs for the others.
        _bulletFired = !attack;
        if (!_player.IsDoubleJump)
        {
            _player.AnimationTrigger = TriggerHelper.Jump;
        }
        else if (attack)
        {
            _player.AnimationTrigger = TriggerHelper.DoubleJumpAttack;
            EffectManager.PlayEffect(_config.DoubleJumpAttackEffect, _player.transform);
        }
        else
        {
            _player.AnimationTrigger = TriggerHelper.DoubleJump;
            EffectManager.PlayLandingEffect(_player.transform);
        }

        // The sound is gated by the player's PlayJumpSound, separately from the animation choice
        // above.
        if (_player.PlayJumpSound)
        {
            SoundManager.PlaySound(SoundID.PlayerJump);
        }
    }

    public override void OnUpdate()
    {
        _time += Time.deltaTime;
        if (!_bulletFired && _time >= _config.DoubleJumpBulletTime)
        {
            _bulletFired = true;
            int damage = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDamage(PlayerBulletType.DoubleJump, GamePrefs.DoubleJumpLevel);
            ReportKills(BulletManager.CreatePlayerBullet(_config.DoubleJumpBulletPrefab, _player, _player.transform.position, _player.Direction, damage, _config.AttackDamageEffect));
            MissionManager.OnPlayerAttack(SkillTarget.DoubleJumpAttack);
        }

        // Both conditions must hold. For example, with JumpMinTime at 0.1, a jump already moving
        // down at 0.05 s stays in this state until 0.1 s.
        if (_time >= _config.JumpMinTime && _player.MovingDown)
        {
            _player.OnJumpDown();
        }
    }

    public override void OnLanding()
    {
        _player.OnStand();
    }

    public override void OnNavigationButtonPressed(ControlButtonType type)
    {
        MoveInAir();
    }

    public override void OnNavigationButtonReleased(ControlButtonType type)
    {
        StopInAir();
    }

    public override bool OnActionButtonPressed(ControlButtonType type)
    {
        return _player.ExecActionButton(type);
    }
}
