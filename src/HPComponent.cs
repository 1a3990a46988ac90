using System;
using UnityEngine;

/// <summary>
/// Clamped health counter with a change callback; like ManaComponent, but subclasses (ExtraHPComponent)
/// may change how Count is set.
/// </summary>
public class HPComponent
{
	protected int _total;
	protected int _count;
	protected Action<HPComponent> _changedCallback;

	public int Total
	{
		get { return _total; }
	}

	public virtual int Count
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

	public Action<HPComponent> ChangedCallback
	{
		set { _changedCallback = value; }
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

	/// <summary>
	/// Refills to full and always fires the callback, so listeners can sync.
	/// </summary>
	public void Construct(int total)
	{
		_total = total;
		_count = total;

		if (_changedCallback != null) _changedCallback(this);
	}
}
