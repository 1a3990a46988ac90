using UnityEngine;

/// <summary>
/// Wraps an Animator: a trigger set here is held until Update, so only the last one set in a step
/// reaches the animator.
/// </summary>
public class AnimationComponent
{
    private Animator _animator;
    private int _trigger = TriggerHelper.Null;

    public Animator Animator { get { return _animator; } }

    public float Speed { set { _animator.speed = value; } }

    public int Trigger { set { _trigger = value; } }

    public void Construct(Animator animator)
    {
        _animator = animator;
    }

    public void Update()
    {
        if (_trigger != TriggerHelper.Null)
        {
            _animator.SetTrigger(_trigger);
            _trigger = TriggerHelper.Null;
        }
    }
}
