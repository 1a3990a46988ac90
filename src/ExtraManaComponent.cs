using System;
using UnityEngine;

/// <summary>
/// Mana from the mana booster; it pays skill costs before the hero's own mana.
/// </summary>
public class ExtraManaComponent
{
	private int _total;
	private int _count;

	public Action<ExtraManaComponent> ChangedCallback;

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
	/// The part of the cost the extra mana cannot pay, e.g. count 10, mana 30 gives 20; otherwise 0.
	/// </summary>
	public int PenetrateMana(int mana)
	{
		if (_count - mana < 0)
			return -(_count - mana);
		return 0;
	}

	/// <summary>
	/// The cap is the booster's ManaAmount; the count is stored as given.
	/// </summary>
	public void Construct(int count)
	{
		_total = SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount;
		_count = count;

		if (ChangedCallback != null) ChangedCallback(this);
	}
}
