using UnityEngine;

/// <summary>
/// Runs its actions one after another; each starts in the Update that finishes the one before.
/// </summary>
public class SequenceAction : BaseAction
{
    private BaseAction[] _actions;
    private GameObject _target;
    private int _index;

    public SequenceAction(params BaseAction[] actions)
    {
        _actions = actions;
    }

    public static SequenceAction Create(params BaseAction[] actions)
    {
        return new SequenceAction(actions);
    }

    public override void Play(GameObject target)
    {
        _target = target;
        _index = 0;
        if (_actions.Length > 0)
        {
            _actions[0].Play(target);
        }
    }

    /// <summary>
    /// With forceEnd, the actions not yet started are started and forced to their end too.
    /// </summary>
    public override void Stop(bool forceEnd = false)
    {
        for (var i = _index; i < _actions.Length; i++)
        {
            if (i > _index)
            {
                if (!forceEnd)
                {
                    break;
                }
                _actions[i].Play(_target);
            }
            _actions[i].Stop(forceEnd);
        }
        _index = _actions.Length;
    }

    public override bool IsFinished()
    {
        return _index >= _actions.Length;
    }

    public override bool Update(float deltaTime)
    {
        while (_index < _actions.Length)
        {
            if (!_actions[_index].Update(deltaTime))
            {
                return false;
            }
            // The next action starts now but only counts time from the next Update.
            deltaTime = 0f;
            if (++_index < _actions.Length)
            {
                _actions[_index].Play(_target);
            }
        }
        return true;
    }
}
