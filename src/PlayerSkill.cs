using UnityEngine;

/// <summary>
/// The special skill: the map darkens and the game slows to SkillGameSpeed; at SkillBulletTime the
/// skill hits every enemy around the hero and sets the survivors on fire; it ends after SkillTime.
/// He cannot be hurt meanwhile.
/// </summary>
public class PlayerSkill : PlayerAgent
{
    private static readonly Enemy[] Enemies = new Enemy[Cache.Colliders.Length];

    private bool _fired;
    private float _speed;

    public override PlayerState State { get { return PlayerState.Skill; } }

    public override bool Damageable { get { return false; } }

    public override void OnEnter()
    {
        int level = GamePrefs.SpecialSkillLevel;
        _player.StopMove();
        _player.AnimationTrigger = TriggerHelper.Skill;
        EffectManager.PlayEffect(_config.SpecialSkillAttackEffects[level - 1], _player.transform);
        // One sound per level, in a row from AddPlayerHpEffect.
        SoundManager.PlaySound(SoundID.AddPlayerHpEffect + level - 1);

        MainGame.ShowPlayerSpecialSkillOverlay();
        _speed = MainGame.Speed;
        MainGame.Speed = _speed * _config.SkillGameSpeed;

        _time = 0;
        _fired = false;
    }

    public override void OnExit()
    {
        MainGame.Speed = _speed;
        MainGame.HidePlayerSpecialSkillOverlay();
    }

    public override void OnUpdate()
    {
        _time += Time.deltaTime;
        if (!_fired && _time >= _config.SkillBulletTime)
        {
            _fired = true;
            Fire();
        }
        if (_time >= _config.SkillTime)
        {
            _player.OnStand();
        }
    }

    private void Fire()
    {
        GameObject prefab = _config.SkillBulletPrefab;
        Vector3 position = _player.transform.position;
        int damage = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetDamage(PlayerBulletType.SpecialSkill, GamePrefs.SpecialSkillLevel);
        ReportKills(PlayerStaticBullet.AreaDamage(_player, prefab, damage, damage, _config.SpecialSkillDamageEffect, true));
        MissionManager.OnPlayerAttack(SkillTarget.SpecialSkill);

        float x1, y1, x2, y2;
        BulletHelper.GetAABB(prefab, position, HDirection.None, out x1, out y1, out x2, out y2);
        int count = BulletHelper.GetAllDamageableEnemies(x1, y1, x2, y2, Enemies);
        for (int i = 0; i < count; i++)
        {
            BulletManager.CreateFireBullet(Enemies[i], Enemies[i].transform.position);
            Enemies[i] = null;
        }

        _player.PlayDownShake();
    }
}
