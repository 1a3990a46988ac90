using UnityEngine;

/// <summary>
/// A piece of ground entities stand on. A platform that a mover carries around is not static, so
/// what stands on it moves along instead of being held to its edges.
/// </summary>
public class Platform : CollidableObject
{
	[SerializeField]
	private bool _static = true;

	public bool IsStatic
	{
		get { return _static; }
	}
}
