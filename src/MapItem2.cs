/*
 * Runs in edit mode and stores a group choice and an item choice as plain integers, each tagged
 * with RuntimeEnum and a method name. Only the first two fields are exposed through getters.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(SpriteRenderer))]
public class MapItem2 : MonoBehaviour
{
    [RuntimeEnum("GetGroupNames")]
    [SerializeField]
    private int _groupType;

    [RuntimeEnum("GetItemNames")]
    [SerializeField]
    private int _itemType;

    [SerializeField]
    private int _selectedGroupType;
    [SerializeField]
    private int _selectedItemType;

    public int GroupType { get { return _groupType; } }
    public int ItemType { get { return _itemType; } }
}
