/*
 * Stores which sides of an object collide as CollisionSide flags; each query tests one bit.
 */
using UnityEngine;

public class CollidableObject : MonoBehaviour, ICollidable
{
	[SerializeField, EnumFlags]
	private CollisionSide _collideSide = CollisionSide.All;

	public CollisionSide CollisionSide
	{
		get { return _collideSide; }
		set { _collideSide = value; }
	}

	public bool IsCollidableTop()
	{
		// E.g. with Top and Left set this is true, while IsCollidableBottom is false.
		return (_collideSide & CollisionSide.Top) != 0;
	}

	public bool IsCollidableBottom()
	{
		return (_collideSide & CollisionSide.Bottom) != 0;
	}

	public bool IsCollidableRight()
	{
		return (_collideSide & CollisionSide.Right) != 0;
	}

	public bool IsCollidableLeft()
	{
		return (_collideSide & CollisionSide.Left) != 0;
	}

}
