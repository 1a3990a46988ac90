/*
 * Listens for enemy deaths while it exists and scatters each enemy's drop around the enemy's
 * position with ItemSpread.SpreadItemEvenly. Coin drops are first regrouped into higher
 * denominations through ItemConfig.ConvertCoin, with one spread per level group. Other drops, and
 * coin drops that ConvertCoin declines, are spread as they are. The force range always comes from
 * the enemy's original item count.
 */
using UnityEngine;
using PathologicalGames;

public class SpawnItem : MonoBehaviour
{
    #region Variables
    private Transform _itemParent;
    #endregion

    #region System methods
    void Start()
    {
        // Subscribed here and removed in OnDestroy, so the handler is not called on a destroyed
        // spawner.
        Messenger.AddListener<Enemy>(EventID.EnemyDied, OnSpawnItem);
    }

    #endregion

    #region Getter/Setter
    public Transform ItemParent { get { return _itemParent; } set { _itemParent = value; } }
    #endregion

    #region Handle Event Methods
    private void OnSpawnItem(Enemy enemy)
    {
        EnemyItem monsterItem = enemy.Item;
        int count = monsterItem.Count;
        if (count <= 0)
            return;
        Vector3 position = enemy.transform.position;
        ItemType type = monsterItem.Type;
        int lv = monsterItem.Level;

        if (type == ItemType.Coin)
        {
            var levels = SingletonScriptableObject<ItemConfig>.Instance.ConvertCoin(lv, count);
            if (levels != null)
            {
                for (int i = 0; i < levels.Count; i++)
                {
                    var group = levels[i];
                    // Example: 23 coins regrouped into (3,2),(1,3) give two spreads, of 2 and 3
                    // coins. Both use the Large range, because it is chosen from the original
                    // count of 23, not from the group size.
                    ItemSpread.SpreadItemEvenly(ItemType.Coin, position, group.Count, group.Level, SingletonScriptableObject<ItemConfig>.Instance.GetForceRangeType(count));
                }
                return;
            }
        }
        ItemSpread.SpreadItemEvenly(type, position, count, lv, SingletonScriptableObject<ItemConfig>.Instance.GetForceRangeType(count));
    }
    #endregion

    #region Public methods

    public void CreateItem(ItemType type, Transform target)
    {
        if (type == ItemType.None)
            return;
        float randomX = UnityEngine.Random.Range(-0.3f, 0.3f);
        Vector3 position = target.position;
        position.y += 0.8f;
        position.x += randomX;
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<Enemy>(EventID.EnemyDied, OnSpawnItem);
    }

    #endregion
}
