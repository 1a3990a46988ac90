using UnityEngine;

/// <summary>
/// One row of tiles whose first and last tiles use the border sprites, such as a ledge.
/// </summary>
public class HTiledBorderSprite : TiledSprite
{
	[SerializeField]
	private Sprite _left;

	[SerializeField]
	private Sprite _right;

	protected override Sprite GetSprite(int column)
	{
		if (column == 0)
		{
			return _left;
		}
		if (column == _columns - 1)
		{
			return _right;
		}
		return _sprite;
	}
}
