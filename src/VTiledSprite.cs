using UnityEngine;

/// <summary>
/// One column of tiles hanging down from the object's position, such as a worm's thread.
/// </summary>
public class VTiledSprite : TiledSprite
{
	public int Count
	{
		set
		{
			_columns = 1;
			_rows = value;
			UpdateTiles();
		}
	}

	public int SortingOrder
	{
		set
		{
			_sortingOrder = value;
			UpdateTiles();
		}
	}
}
