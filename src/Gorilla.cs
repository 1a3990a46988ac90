using System;
using UnityEngine;

/// <summary>
/// The Gorilla boss. It stands facing the hero for _skillInterval, then uses the next of its
/// skills in GorillaAction order: it summons minion soldiers in front of it, throws a bomb at the
/// hero, slams the platform to send a rock rolling at him, or crawls past him to the other side
/// and slides to a stop. It is never knocked down; a hit while it stands stuns it for the look of
/// it, without delaying its next skill.
/// </summary>
public class Gorilla : Boss
{
    private static readonly int ActionCount = Enum.GetValues(typeof(GorillaAction)).Length;

    #region Private Fields

    [SerializeField]
    private int _hp = 1000;

    [SerializeField]
    private EnemyItem _item;

    [SerializeField]
    private float _skillInterval = 2;

    [Header("Summon minion")]
    [SerializeField]
    private GameObject _minionPrefab;

    [SerializeField]
    private int _minionCount = 2;

    /// <summary>
    /// The minions stand in a row in front of it, this far apart.
    /// </summary>
    [SerializeField]
    private float _minionSpacing = 2;

    [SerializeField]
    private EnemyAppearType _minionAppearType = EnemyAppearType.Fall;

    [Header("Throw boomerang")]
    [SerializeField]
    private GameObject _bombBullet;

    [Header("Summon rock")]
    [SerializeField]
    private GameObject _rockBullet;

    [Header("Change position")]
    [SerializeField]
    private float _crawlSpeed = 6;

    /// <summary>
    /// How far past the hero it crawls, kept inside the camera.
    /// </summary>
    [SerializeField]
    private float _crawlDistance = 4;

    /// <summary>
    /// One effect for each BossEffectType, in its order.
    /// </summary>
    [SerializeField]
    private GameObject[] _effects = new GameObject[Enum.GetValues(typeof(BossEffectType)).Length];

    private GorillaAction _nextAction;
    private float _remainTime;
    private float _crawlX;

    private Action _updateCallback = () => { };

    #endregion

    public override EnemyType EnemyType { get { return EnemyType.Gorilla; } }

    public override EnemyItem DefaultItem { get { return _item; } }

    protected override int ConfigHp { get { return _hp; } }

    public override bool Fallable { get { return false; } }

    protected override void OnStart()
    {
        base.OnStart();

        OnIdle();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        _updateCallback();
    }

    private void SetUpdate(Action callback)
    {
        _updateCallback = callback;
    }

    private void OnIdle()
    {
        _remainTime = _skillInterval;
        SetUpdate(UpdateIdle);
    }

    private void UpdateIdle()
    {
        Direction = (_player.transform.position.x - transform.position.x).ToHDirection();

        _remainTime -= Time.deltaTime;
        if (_remainTime <= 0)
        {
            Act();
        }
    }

    private void Act()
    {
        GorillaAction action = _nextAction;
        _nextAction = (GorillaAction)(((int)action + 1) % ActionCount);

        switch (action)
        {
            case GorillaAction.SummonMinion:
                AnimationTrigger = TriggerHelper.Attack1;
                SummonMinions();
                break;
            case GorillaAction.ThrowBoomerang:
                AnimationTrigger = TriggerHelper.Throw;
                BulletManager.CreateThrowBombBullet(_bombBullet, transform.position, this, Direction, _player.transform.position);
                break;
            case GorillaAction.SummonRock:
                AnimationTrigger = TriggerHelper.Attack2;
                PlayEffect(BossEffectType.HitPlatform);
                BulletManager.CreateEnemyBullet(_rockBullet, transform.position, this, Direction);
                break;
            case GorillaAction.ChangePosition:
                ChangePosition();
                return;
        }

        OnIdle();
    }

    private void SummonMinions()
    {
        float heroX = _player.transform.position.x;
        for (int i = 1; i <= _minionCount; i++)
        {
            Vector3 position = transform.position;
            position.x += Direction.Convert(_minionSpacing * i);

            Soldier minion = _minionPrefab.Create(transform.parent, position).GetComponent<Soldier>();
            minion.AppearType = _minionAppearType;
            minion.Direction = (heroX - position.x).ToHDirection();
        }
    }

    private void ChangePosition()
    {
        float halfWidth = _collider.bounds.extents.x;
        float x = _player.transform.position.x + Direction.Convert(_crawlDistance);
        _crawlX = Mathf.Clamp(x, CameraManager.CameraLeft + halfWidth, CameraManager.CameraRight - halfWidth);

        PlayEffect(BossEffectType.PreCrawl);
        AnimationTrigger = TriggerHelper.Walk;
        SetUpdate(UpdateCrawl);
    }

    private void UpdateCrawl()
    {
        float step = _crawlSpeed * Time.deltaTime;
        float distance = _crawlX - transform.position.x;
        Translate(Mathf.Clamp(distance, -step, step), 0);

        if (Mathf.Abs(distance) <= step)
        {
            OnSlide();
        }
    }

    private void OnSlide()
    {
        PlayEffect(BossEffectType.Slide);
        AnimationTrigger = TriggerHelper.Stand;
        OnIdle();
    }

    private void PlayEffect(BossEffectType type)
    {
        EffectManager.PlayEffect(_effects[(int)type], transform.position);
    }

    protected override void OnStun(HDirection direction)
    {
        if (_updateCallback == new Action(UpdateIdle))
        {
            base.OnStun(direction);
            PlayEffect(BossEffectType.Stun);
        }
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);

        SetUpdate(UpdateDie);
        // Gives the die animation one second before removal.
        Destroy(gameObject, 1f);
    }

    private void UpdateDie()
    {
    }
}
