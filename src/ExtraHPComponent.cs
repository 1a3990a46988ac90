/*
 * Health counter whose decreases are ignored while Damageable is false. Increases still apply,
 * clamped to the total, and fire the change callback.
 */
using UnityEngine;

public class ExtraHPComponent : HPComponent
{
	private bool _damageable = true;
	
	public bool Damageable
	{
		get { return _damageable; }
		set { _damageable = value; }
	}

	public override int Count
	{
		set
		{
			int count = Mathf.Clamp(value, 0, _total);
			if (count != _count)
			{
				if (count > _count || _damageable)
				{
					_count = count;

					if (_changedCallback != null) _changedCallback(this);
				}
			}
		}
	}
}
