/*
 * Tiled horizontal collider that keeps at least one column.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(HTiledBorderSprite))]
public class HTiledBehaviourMesh : TiledBehaviour
{
	protected override void UpdateCollider()
	{
		SetHCollider(_column * Configs.TileWidth, 0);

		var bc = GetComponent<BoxCollider2D>();
		if (bc != null)
		{
			var size = bc.size;
			// Trims 0.2 units from the box collider's total width after SetHCollider runs.
			size.x -= 0.2f;
			bc.size = size;
		}
	}

	protected override void OnValidate()
	{
		if (_column < 1)
		{
			_column = 1;
		}

		base.OnValidate();
	}
}
