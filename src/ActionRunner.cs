/*
 * Play starts an action on this object and queues it; each Update steps every queued action with
 * scaled or unscaled frame time, as chosen at Play.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Updates the actions started with GameObject.PlayAction each frame and calls each one's
/// onFinished when it is done.
/// </summary>
public class ActionRunner : MonoBehaviour
{
    private class RunningAction
    {
        public BaseAction Action;
        public System.Action OnFinished;
        public bool IgnoreTimeScale;
    }

    private readonly List<RunningAction> _actions = new List<RunningAction>();

    public void Play(BaseAction action, System.Action onFinished, bool ignoreTimeScale)
    {
        action.Play(gameObject);
        _actions.Add(new RunningAction { Action = action, OnFinished = onFinished, IgnoreTimeScale = ignoreTimeScale });
    }

    private void Update()
    {
        var i = 0;
        while (i < _actions.Count)
        {
            var running = _actions[i];
            if (running.Action.Update(running.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime))
            {
                // The entry is removed before OnFinished runs, and i stays put so the next entry
                // is not skipped; an action that a callback plays is appended and stepped in this
                // same frame.
                _actions.RemoveAt(i);
                running.OnFinished.SafeInvoke();
            }
            else
            {
                i++;
            }
        }
    }
}
