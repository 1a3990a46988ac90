using System;
using System.Collections.Generic;

/// <summary>
/// Calls put off to the end of the frame: MainGame.LateUpdate runs them through OnLastUpdate.
/// </summary>
public static class Scheduler
{
	static List<Action> _pending = new List<Action>();
	static List<Action> _running = new List<Action>();

	public static void Add(Action callback)
	{
		_pending.Add(callback);
	}

	public static void OnLastUpdate()
	{
		// Calls added while these run wait for the next frame.
		List<Action> running = _pending;
		_pending = _running;
		_running = running;

		for (int i = 0; i < running.Count; ++i)
		{
			running[i]();
		}
		running.Clear();
	}

	public static void Clear()
	{
		_pending.Clear();
		_running.Clear();
	}
}
