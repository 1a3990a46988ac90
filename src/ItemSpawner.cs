/*
 * Places one item where the spawner stands when the scene starts, either spread with the Normal
 * force range or set down in place. It then destroys the spawner object, so it acts only once. The
 * default level of -1 is handed unchanged to level resolution.
 */
using UnityEngine;
using DynamicPooling;

[RequireComponent(typeof(SpriteRenderer))]
public class ItemSpawner : MonoBehaviour
{
    #region Variable
    [SerializeField]
    private bool _spreadOnSpawn;
    [SerializeField]
    ItemType _itemType = ItemType.Coin;
    [SerializeField]
    int _level = -1;
    #endregion

    #region Unity methods
    void Start()
    {
        if (_spreadOnSpawn)
        {
            ItemSpread.SpreadItem(_itemType, transform.position, 1, _level, ForceRangeType.Normal);
        }
        else
        {
            GameObject go = ItemManager.CreateItem(_itemType, _level);
            ItemObject item = go.GetComponent<ItemObject>();
            item.PutItemInScene(transform.position);
        }
        Destroy(gameObject);
    }
    #endregion

    #region Getter/Setter

    public ItemType ItemType { get { return _itemType; } }
    public int ItemLevel { get { return _level; } }
    #endregion
}
