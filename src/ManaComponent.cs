/*
 * Holds a mana pool. Construct sets the total and refills the pool, writes to Count are clamped to
 * 0..total, and the change callback fires only when the stored value actually changes.
 */
using System;
using UnityEngine;

public class ManaComponent
{
	private int _total;
	private int _count;
	private Action<ManaComponent> _changedCallback;

	public int Total
	{
		get { return _total; }
	}

	public int Count
	{
		get { return _count; }
		set
		{
			int count = Mathf.Clamp(value, 0, _total);
			if (count != _count)
			{
				_count = count;

				if (_changedCallback != null) _changedCallback(this);
			}
		}
	}

	public Action<ManaComponent> ChangedCallback
	{
		set { _changedCallback = value; }
	}

	public float NormalizedCount
	{
		// A zero or negative count gives 0 and a count at or above the total gives 1, so a zero
		// total never reaches the division. For example, 3 of 12 gives 0.25.
		get { return _count <= 0 ? 0.0f : _count >= _total ? 1.0f : (float)_count / _total; }
	}

	public float RemainingPercentage
	{
		get { return _count <= 0 ? 0.0f : _count >= _total ? 100.0f : (_count * 100.0f / _total); }
	}

	public bool IsEmpty
	{
		get { return _count < 1; }
	}

	public bool IsFull
	{
		get { return _count >= _total; }
	}

	#region Normal
	public void Construct(int total)
	{
		_total = total;
		_count = total;

		if (_changedCallback != null) _changedCallback(this);
	}

	public override string ToString()
	{
		return string.Format("{0}/{1}", _count, _total);
	}
	#endregion
}
