using UnityEngine;

/// <summary>
/// A diagonal dive (AirAttackAngle from straight down) with the air bullet shown; hitting an enemy
/// makes Player bounce back (PlayerAirBackward), and the level's TotalHit dives are allowed until
/// he lands.
/// </summary>
public class PlayerAirAttack : PlayerAgent
{
    /// <summary>
    /// Dives since the last landing.
    /// </summary>
    private int _hit;

    public override PlayerState State { get { return PlayerState.AirAttack; } }

    public int Hit { get { return _hit; } }

    private int TotalHit { get { return AirAttackLevelData.Get(_config, GamePrefs.AirAttackLevel).TotalHit; } }

    public bool IsLast(int hit)
    {
        return hit >= TotalHit;
    }

    public bool CanAttack()
    {
        return Configs.IsSkillUnlockUse(GamePrefs.AirAttackLevel) && _hit < TotalHit;
    }

    public void Reset()
    {
        _hit = 0;
    }

    /// <summary>
    /// The hit effect of the current dive (its own for the last one) at the air bullet, and a shake.
    /// </summary>
    public void PlayDamageEffect()
    {
        GameObject[] effects = IsLast(_hit) ? _config.AirAttackLastDamageEffects : _config.AirAttackDamageEffects;
        EffectManager.PlayEffect(effects[GamePrefs.AirAttackLevel - 1], _player.AirBullet.transform.position);
        _player.PlayShake();
    }

    public override void OnEnter()
    {
        _hit++;
        _player.AnimationTrigger = TriggerHelper.AirAttack;
        _player.DMoveDown(180 - _config.AirAttackAngle, _config.AirAttackSpeed, _config.AirAttackAcc, _player.Direction);
        _player.SetShowAirBullet(true);
        SoundManager.PlaySound(SoundID.PlayerAirAttack);
        // A second dive follows a hit, as only a hit keeps him in the air.
        MissionManager.OnPlayerAttack(_hit > 1 ? SkillTarget.AirAttackDoubleHit : SkillTarget.AirAttack);
    }

    public override void OnExit()
    {
        _player.SetShowAirBullet(false);
    }

    /// <summary>
    /// The air bullet is not the hero's child, so it is carried along.
    /// </summary>
    public override void OnUpdate()
    {
        _player.AirBullet.transform.position = _player.transform.position;
    }

    public override void OnLanding()
    {
        _player.OnStand();
    }
}
