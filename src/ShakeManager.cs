using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera shakes in play. Each is a damped spring along its direction (Configs.ElasticShakeLength
/// at the start, dying away at Configs.ElasticShakeSpeed); the camera adds their sum to its position.
/// </summary>
public static class ShakeManager
{
	class Shake
	{
		public Vector3 Direction;
		public float Time;
	}

	/// <summary>
	/// A shake ends once its swing is under 1% of the start, ln(100) / speed seconds in.
	/// </summary>
	static readonly float ShakeDuration = Mathf.Log(100) / Configs.ElasticShakeSpeed;

	static readonly List<Shake> _shakes = new List<Shake>();

	public static void Add(Vector3 direction)
	{
		if (direction.x == 0 && direction.y == 0)
			return;

		Shake shake = new Shake();
		shake.Direction = direction.normalized * Configs.ElasticShakeLength;
		_shakes.Add(shake);
	}

	/// <summary>
	/// Moves every shake on by deltaTime and returns their summed offset.
	/// </summary>
	public static Vector3 GetOffset(float deltaTime)
	{
		Vector3 offset = Vector3.zero;
		for (int i = _shakes.Count - 1; i >= 0; --i)
		{
			Shake shake = _shakes[i];
			shake.Time += deltaTime;
			if (shake.Time >= ShakeDuration)
			{
				_shakes.RemoveAt(i);
				continue;
			}

			float speed = Configs.ElasticShakeSpeed;
			offset += shake.Direction * (Mathf.Exp(-speed * shake.Time) * Mathf.Cos(speed * Mathf.PI * shake.Time));
		}
		return offset;
	}

	public static void Clear()
	{
		_shakes.Clear();
	}
}
