using UnityEngine;

/// <summary>
/// Stage boss: while alive it is MainGame.Boss, and its health shows on the boss bar.
/// </summary>
public abstract class Boss : Enemy
{
    [SerializeField]
    private Sprite _icon;

    protected override void OnStart()
    {
        base.OnStart();

        MainGame.Boss = this;
        SimpleSingleton<MainGameUI>.Instance.InitBossHPBar(this, _icon);
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);

        MainGame.Boss = null;
    }
}
