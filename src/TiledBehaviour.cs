using UnityEngine;

/// <summary>
/// A map piece _column tiles wide: it sizes its TiledSprite and its collider to that width.
/// </summary>
public abstract class TiledBehaviour : MonoBehaviour
{
	[SerializeField]
	protected int _column = 1;

	protected virtual void Awake()
	{
		UpdateLayout();
	}

	protected abstract void UpdateCollider();

	/// <summary>
	/// Editor hook: snaps the piece to the map grid and lays it out again after an edit.
	/// </summary>
	protected virtual void OnValidate()
	{
		MapHelper.Snap(this);
		UpdateLayout();
	}

	/// <summary>
	/// The box spans width to the right of the position, its centre moved by offsetX; its height
	/// stays as set.
	/// </summary>
	protected void SetHCollider(float width, float offsetX)
	{
		var bc = GetComponent<BoxCollider2D>();
		if (bc == null)
		{
			return;
		}

		var size = bc.size;
		size.x = width;
		bc.size = size;

		var offset = bc.offset;
		offset.x = width * 0.5f + offsetX;
		bc.offset = offset;
	}

	private void UpdateLayout()
	{
		var sprite = GetComponent<TiledSprite>();
		if (sprite != null)
		{
			sprite.Columns = _column;
		}
		UpdateCollider();
	}
}
