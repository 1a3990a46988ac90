/*
 * One MapHelper in the scene defines a grid origin and tile size for editor placement. Static
 * methods snap transforms to tile positions for a pivot, compute the snap offset without moving
 * anything, and shift by one tile. With no instance, Snap does nothing and tile sizes fall back to
 * Configs.
 */
using UnityEngine;

public class MapHelper : MonoBehaviour
{
	private static readonly float Eps = 0.001f;

	private static MapHelper _instance;

	[SerializeField]
	private int _rows = 50;

	[SerializeField]
	private int _columns = 500;

	[SerializeField]
	private float _tileWidth = Configs.TileWidth;

	[SerializeField]
	private float _tileHeight = Configs.TileHeight;

	[SerializeField]
	private bool _grid = true;

	[SerializeField, ConditionalShow("_grid")]
	private Color _gridColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

	private static MapHelper Instance
	{
		get
		{
			if (_instance == null)
			{
				// The lookup is cached and repeated only while no instance is found.
				_instance = FindObjectOfType<MapHelper>();
			}
			return _instance;
		}
	}

	private Vector3 OriginPosition
	{
		get { return transform.position; }
	}

	private void InternalSnap(Transform transform, Pivot pivot)
	{
		Vector3 v = transform.position;
		Vector3 o = OriginPosition;
		float dx = v.x - o.x;
		float dy = v.y - o.y - Eps;
		// Eps biases the floor so a value just short of a boundary joins the next tile. With tile
		// width 1 and dx 2.9995, dx/1 + 0.001 = 3.0005, giving column 3.
		int row = Mathf.FloorToInt(dy / _tileHeight + Eps);
		int col = Mathf.FloorToInt(dx / _tileWidth + Eps);
		v.x = o.x + (col + PivotHelper.GetAnchorX(pivot)) * _tileWidth;
		v.y = o.y + (row + PivotHelper.GetAnchorY(pivot)) * _tileHeight;
		transform.position = v;
	}

	private void InternalSnapOffset(Transform transform, Pivot pivot, out float deltaX, out float deltaY)
	{
		Vector3 v = transform.position;
		Vector3 o = OriginPosition;
		float dx = v.x - o.x;
		float dy = v.y - o.y - Eps;
		int row = Mathf.FloorToInt(dy / _tileHeight + Eps);
		int col = Mathf.FloorToInt(dx / _tileWidth + Eps);
		// Same arithmetic as InternalSnap, but returns target minus current instead of moving the
		// transform.
		deltaX = o.x + (col + PivotHelper.GetAnchorX(pivot)) * _tileWidth - v.x;
		deltaY = o.y + (row + PivotHelper.GetAnchorY(pivot)) * _tileHeight - v.y;
	}

	public static float TileWidth
	{
		get
		{
			var instance = Instance;

			return instance != null ? instance._tileWidth : Configs.TileWidth;
		}
	}

	public static float TileHeight
	{
		get
		{
			var instance = Instance;

			return instance != null ? instance._tileHeight : Configs.TileHeight;
		}
	}

	public static void Snap(Transform transform, Pivot pivot)
	{
		var instance = Instance;
		if (instance != null)
		{
			instance.InternalSnap(transform, pivot);
		}
	}

	public static void Snap(TiledBehaviour tb)
	{
		if (tb == null) return;
		var instance = Instance;
		if (instance != null)
		{
			instance.InternalSnap(tb.transform, Pivot.TopLeft);
		}
	}

	public static void GetSnapOffset(Transform transform, out float deltaX, out float deltaY)
	{
		deltaX = 0;
		deltaY = 0;
		var instance = Instance;
		if (instance != null)
		{
			instance.InternalSnapOffset(transform, Pivot.TopLeft, out deltaX, out deltaY);
		}
	}

	public static void ShiftLeft(Transform transform)
	{
		transform.TranslateX(-TileWidth);
	}

	public static void ShiftRight(Transform transform)
	{
		transform.TranslateX(TileWidth);
	}

	public static void ShiftUp(Transform transform)
	{
		transform.TranslateY(TileHeight);
	}

	public static void ShiftDown(Transform transform)
	{
		transform.TranslateY(-TileHeight);
	}

	private void OnDrawGizmos()
	{
		if (_grid)
		{
			Vector3 v = OriginPosition;
			// The grid starts _rows tiles below the origin and draws twice that many rows.
			v.y -= _rows * _tileHeight;
			GizmosHelper.DrawGrid(v, _rows * 2, _columns, _tileWidth, _tileHeight, _gridColor);
		}
	}
}
