/*
 * Base for map items, storing group and item choices as ints. SetSprite is an empty hook that
 * subclasses can override.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BaseMapItem : MonoBehaviour
{

	#region Public/Private fields
	[SerializeField, RuntimeEnum("GetGroupNames")]
	protected int _groupType;

	[SerializeField, RuntimeEnum("GetItemNames")]
	protected int _itemType;

	[SerializeField]
	protected int _selectedGroupType;

	[SerializeField]
	protected int _selectedItemType;
	#endregion

	protected virtual void SetSprite(Sprite sprite)
	{
	}

}
