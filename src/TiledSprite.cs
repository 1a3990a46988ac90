using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills _columns by _rows map tiles with a sprite, one child renderer per tile, laid right and
/// down from the object's position (its top-left corner).
/// </summary>
public class TiledSprite : MonoBehaviour
{
	[SerializeField]
	protected Sprite _sprite;

	[SerializeField]
	protected int _columns = 1;

	[SerializeField]
	protected int _rows = 1;

	[SerializeField]
	protected int _sortingOrder;

	/// <summary>
	/// Serialized so a copy of a laid-out object keeps using its own tiles instead of adding more.
	/// </summary>
	[SerializeField, HideInInspector]
	private List<SpriteRenderer> _tiles = new List<SpriteRenderer>();

	public Sprite Sprite
	{
		set
		{
			_sprite = value;
			UpdateTiles();
		}
	}

	public int Columns
	{
		set
		{
			_columns = value;
			UpdateTiles();
		}
	}

	protected virtual void Awake()
	{
		UpdateTiles();
	}

	/// <summary>
	/// Adds or removes tile renderers to match the grid, then places and paints each one.
	/// </summary>
	protected void UpdateTiles()
	{
		int count = Mathf.Max(0, _columns * _rows);
		while (_tiles.Count < count)
		{
			var tile = new GameObject("Tile");
			tile.transform.SetParent(transform, false);
			_tiles.Add(tile.AddComponent<SpriteRenderer>());
		}
		while (_tiles.Count > count)
		{
			Destroy(_tiles[_tiles.Count - 1].gameObject);
			_tiles.RemoveAt(_tiles.Count - 1);
		}

		for (int i = 0; i < count; i++)
		{
			int column = i % _columns;
			int row = i / _columns;
			SpriteRenderer tile = _tiles[i];
			tile.transform.localPosition = new Vector3((column + 0.5f) * Configs.TileWidth, -(row + 0.5f) * Configs.TileHeight, 0);
			tile.sprite = GetSprite(column);
			tile.sortingOrder = _sortingOrder;
		}
	}

	protected virtual Sprite GetSprite(int column)
	{
		return _sprite;
	}
}
