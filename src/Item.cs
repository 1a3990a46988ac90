/*
 * Base for collectable map items. Start calls the virtual OnStart, which loads Value from
 * ItemConfig for this item's Type unless IsChangeLevel was cleared. OnCollected destroys the
 * object by default.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
	#region Fields
	protected int _value;

	/// <summary>
	/// When false, Value keeps whatever was set before Start.
	/// </summary>
	protected bool _isChangeLevel = true;
	#endregion

	#region Properties
	public virtual ItemType Type { get { return ItemType.None; } }

	public virtual int Value
	{
		get { return _value; }
		set { _value = value; }
	}

	public bool IsChangeLevel
	{
		get { return _isChangeLevel; }
		set { _isChangeLevel = value; }
	}
	#endregion

	#region MonoBehaviour
	void Start()
	{
		OnStart();
	}
	#endregion

	#region Virtual
	protected virtual void OnStart()
	{
		if (_isChangeLevel)
			OnUpdateItemData();
	}
	#endregion

	#region Public
	public virtual void OnCollected()
	{
		Destroy(gameObject);
	}
	#endregion

	#region Protected
	protected void OnUpdateItemData()
	{
		// Item data
		ItemData data = SingletonScriptableObject<ItemConfig>.Instance.GetItemData(Type, -1);
		// If no data is found, Value keeps its current value.
		if (data != null)
		{
			Value = data.Value;
		}
	}
	#endregion
}
