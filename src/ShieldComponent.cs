/*
 * Tracks shield points capped at the shared BoosterConfig ShieldAmount. Construct sets the count
 * directly, without clamping, and notifies listeners.
 */
using System;
using UnityEngine;

public class ShieldComponent
{
	private int _total;
	private int _count;

	public Action<ShieldComponent> ChangedCallback;

	public int Count
	{
		get { return _count; }
		set
		{
			int count = Mathf.Clamp(value, 0, _total);
			if (count != _count)
			{
				_count = count;

				if (ChangedCallback != null) ChangedCallback(this);
			}
		}
	}

	public float RemainPercent()
	{
		if (_total == 0)
			return 0.0f;

		return _count / (float) _total;
	}
	
	/// <summary>
	/// Returns the damage left over past the current count without changing Count. For example, a
	/// count of 5 and damage of 8 gives 3.
	/// </summary>
	public int PenetrateDamage(int damage)
	{
		if (_count - damage < 0)
			return -(_count - damage);
		return 0;

	}

	public void Construct(int count)
	{
		_total = SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount;
		_count = count;

		if (ChangedCallback != null) ChangedCallback(this);
	}
}
