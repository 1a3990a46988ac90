/*
 * Wraps a Unity Transform so that movement and facing go through one place. Construct must be
 * called first to bind the transform and seed the previous position. Writes to Position record the
 * old position and notify the position callback, and all the Translate helpers route through that
 * setter. Facing is stored as the sign of localScale.x and is flipped by Direction, LeftDir,
 * RightDir and SetDir. The direction callback is raised only when a flip actually happens.
 */
using System;
using UnityEngine;

public class TransformComponent
{
	private Transform _transform;
	private Vector3 _prevPos;

	private Action _positionChangedCallback;
	private Action<HDirection> _directionChangedCallback;

	#region Setter & Getter
	public void Construct(Transform transform)
	{
		_transform = transform;
		_prevPos = transform.position;
	}

	public Vector3 PrevPosition
	{
		get { return _prevPos; }
	}

	public Action PositionChangedCallback
	{
		set { _positionChangedCallback = value; }
	}

	public Action<HDirection> DirectionChangedCallback
	{
		set { _directionChangedCallback = value; }
	}

	public Vector3 Position
	{
		get { return _transform.position; }
		set
		{
			// The old position is saved before moving, so MovedY and MovingDown compare against
			// the position just before the last write.
			_prevPos = _transform.position;
			_transform.position = value;

			if (_positionChangedCallback != null) _positionChangedCallback();
		}
	}

	public HDirection Direction
	{
		// A scale x of zero reads as Right, but neither setter branch flips it, and LeftDir and
		// RightDir both report false.
		get { return _transform.localScale.x < 0 ? HDirection.Left : HDirection.Right; }
		set
		{
			Vector3 localScale = _transform.localScale;
			if (value.IsLeft())
			{
				if (localScale.x > 0)
				{
					localScale.x = -localScale.x;
					_transform.localScale = localScale;

					if (_directionChangedCallback != null) _directionChangedCallback(value);
				}
			}
			else if (value.IsRight())
			{
				if (localScale.x < 0)
				{
					localScale.x = -localScale.x;
					_transform.localScale = localScale;

					if (_directionChangedCallback != null) _directionChangedCallback(value);
				}
			}
		}
	}

	public bool LeftDir
	{
		get { return (_transform.localScale.x < 0); }
		set { Direction = (value ? HDirection.Left : HDirection.Right); }
	}

	public bool RightDir
	{
		get { return (_transform.localScale.x > 0); }
		set { Direction = (value ? HDirection.Right : HDirection.Left); }
	}

	public void SetDir(Transform target)
	{
		float leftX = _transform.position.x;
		float rightX = target.position.x;

		// Equal x positions leave the facing unchanged instead of forcing Right.
		if (leftX != rightX)
			Direction = (leftX > rightX ? HDirection.Left : HDirection.Right);
	}

	public void SetDir(Vector3 target)
	{
		float leftX = _transform.position.x;
		float rightX = target.x;

		if (leftX != rightX)
			Direction = (leftX > rightX ? HDirection.Left : HDirection.Right);
	}

	public bool MovedY
	{
		get { return _transform.position.y != _prevPos.y; }
	}

	public bool MovingDown
	{
		get { return _transform.position.y < _prevPos.y; }
	}
	#endregion

	#region Normal Mothods
	public void Translate(float deltaX, float deltaY)
	{
		// Zero deltas skip the setter, so PrevPosition keeps its value and no position callback
		// fires.
		if (deltaX != 0 || deltaY != 0)
		{
			Vector3 pos = _transform.position;
			pos.x += deltaX;
			pos.y += deltaY;
			this.Position = pos;
		}
	}

	public void TranslateX(float deltaX)
	{
		if (deltaX != 0)
		{
			Vector3 pos = _transform.position;
			pos.x += deltaX;
			Position = pos;
		}
	}

	public void TranslateY(float deltaY)
	{
		if (deltaY != 0)
		{
			Vector3 pos = _transform.position;
			pos.y += deltaY;
			Position = pos;
		}
	}
	#endregion
}
