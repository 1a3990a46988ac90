using UnityEngine;

/// <summary>
/// Slides forward, gathering speed, SlipAngle below the horizontal until the hero is past the
/// slippery collider.
/// </summary>
public class PlayerSlip : PlayerAgent
{
    public override PlayerState State { get { return PlayerState.Slip; } }

    public override void OnEnter()
    {
        _player.AnimationTrigger = TriggerHelper.Slip;
        // DMoveDown measures its angle from straight up.
        _player.DMoveDown(90 + _config.SlipAngle, _config.SlipSpeed, _config.SlipAcc, _player.Direction);
    }

    public override void OnUpdate()
    {
        Collider2D col = _player.SlipCollider;
        float x = _player.transform.position.x;
        // He steps on from one side, so only the far side ends the slide.
        if (_player.Direction.IsRight() ? x > col.Right() : x < col.Left())
        {
            _player.OnStand();
        }
    }
}
