using System;

/// <summary>
/// A scripted walk to endX (Player.MoveTo); the hero does not answer the buttons meanwhile. Started
/// again after a fall, it goes on to the same point.
/// </summary>
public class PlayerAutoRun : PlayerAgent
{
    private float _endX;
    private Action _onArrive;

    public override PlayerState State { get { return PlayerState.AutoRun; } }

    public void Construct(float endX, Action onArrive)
    {
        _endX = endX;
        _onArrive = onArrive;
    }

    public override void OnEnter()
    {
        _player.AnimationTrigger = TriggerHelper.Walk;
        _player.HMoveTo(_endX, _config.WalkSpeed, _onArrive);
    }
}
