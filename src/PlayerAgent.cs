using UnityEngine;

/// <summary>
/// One state of the hero. Player forwards its collision and button events to the current agent and
/// changes agents only through SetAgent. By default an agent ignores the buttons, falls when its
/// ground goes away and lets obstacles act on the hero.
/// </summary>
public class PlayerAgent
{
    /// <summary>
    /// The agent of a hero that has not started yet; nothing reaches it.
    /// </summary>
    public static readonly PlayerAgent Null = new PlayerAgent();

    protected Player _player;
    protected PlayerConfig _config;
    /// <summary>
    /// Seconds spent in the agent (or in its current phase), for the timed agents.
    /// </summary>
    protected float _time;

    public void Construct(Player player)
    {
        _player = player;
        _config = player.Config;
    }

    public virtual PlayerState State { get { return PlayerState.None; } }

    public virtual bool Damageable { get { return true; } }

    public virtual bool GroundAttackEnabled { get { return false; } }

    public virtual bool SpecialSkillEnabled { get { return false; } }

    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnLanding()
    {
    }

    /// <summary>
    /// Resting on a top without having landed: a fall lands him at once.
    /// </summary>
    public virtual void OnStickPlatform()
    {
        _player.OnFall();
    }

    public virtual void OnOutOfPlatform()
    {
        _player.OnFall();
    }

    public virtual void OnLostPlatform()
    {
        _player.OnFall();
    }

    public virtual void OnEnterEnemy(Collider2D col)
    {
    }

    public virtual void OnExitEnemy(Collider2D col)
    {
    }

    public virtual void OnEnterObstacle(Collider2D col)
    {
        col.GetComponent<ObstacleBehaviour>().OnEnterPlayer(_player);
    }

    public virtual void OnNavigationButtonPressed(ControlButtonType type)
    {
    }

    public virtual void OnNavigationButtonReleased(ControlButtonType type)
    {
    }

    /// <summary>
    /// True when the press is used; otherwise Player keeps it for ActionButtonCacheTime.
    /// </summary>
    public virtual bool OnActionButtonPressed(ControlButtonType type)
    {
        return false;
    }

    /// <summary>
    /// Air control: the held side turns the hero and carries him that way.
    /// </summary>
    protected void MoveInAir()
    {
        _player.UpdateDirection();
        _player.MoveDirection = _player.ControlDirection;
    }

    protected void StopInAir()
    {
        _player.MoveDirection = HDirection.None;
    }

    protected static void ReportKills(int killed)
    {
        if (killed > 0)
        {
            MissionManager.OnPlayerAttack(killed > 1 ? SkillTarget.MultipleKill : SkillTarget.NormalKill);
        }
    }
}
