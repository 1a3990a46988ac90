/*
 * Keeps one object pool per item prefab: an array per levelled type, indexed by level minus one,
 * plus single pools for ammo and gems, all built from ItemConfig prefabs. InitPool must run before
 * CreateItem or ReturnItem, since the pools start out null. CreateItem takes an object from the
 * pool that matches type and level. ReturnItem routes an object back using the type and level
 * stored on its ItemObject, which ItemConfig.OnValidate writes into the prefabs.
 */
using UnityEngine;
using DynamicPooling;

public static class ItemManager
{
    #region Variables
    private static BasePool[] _coinPools = new BasePool[Configs.CoinMaxLevel];
    private static BasePool[] _manaPools = new BasePool[Configs.ManaMaxLevel];
    private static BasePool[] _hpPools = new BasePool[Configs.HpMaxLevel];
    private static BasePool _ammoPool;
    private static BasePool _gemPool;
    private static bool _isInited = false;
    #endregion

    #region Initialize

    /// <summary>
    /// Requests levels 1 through each max level, so pool index i holds the prefab for level i + 1.
    /// _isInited is set last so that ClearPools skips pools that were never built.
    /// </summary>
    public static void InitPool()
    {
        for (int i = 0; i < Configs.CoinMaxLevel; i++)
            _coinPools[i] = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.GetItemData(ItemType.Coin, i + 1).Prefab);
        for (int i = 0; i < Configs.HpMaxLevel; i++)
            _hpPools[i] = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.GetItemData(ItemType.Hp, i + 1).Prefab);
        for (int i = 0; i < Configs.ManaMaxLevel; i++)
            _manaPools[i] = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.GetItemData(ItemType.Mana, i + 1).Prefab);
        _ammoPool = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.Ammo.Prefab);
        _gemPool = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.Gem.Prefab);
        _isInited = true;
    }

    #endregion

    #region Create/Destroy

    public static GameObject CreateItem(ItemType itemType, int level = 1)
    {
        if (itemType == ItemType.Gun)
        {
            return _ammoPool.GetObject();
        }

        if (itemType == ItemType.Gem)
        {
            return _gemPool.GetObject();
        }

        // Level is resolved through Configs.GetItemLevel before indexing, so callers may pass the
        // default or -1, as ItemSpawner does. Types other than Coin, Hp and Mana return null.
        level = Configs.GetItemLevel(itemType, level);
        switch (itemType)
        {
            case ItemType.Coin:
                return _coinPools[level - 1].GetObject();
            case ItemType.Hp:
                return _hpPools[level - 1].GetObject();
            case ItemType.Mana:
                return _manaPools[level - 1].GetObject();
        }
        return null;
    }
    /// <summary>
    /// ShapedItemSpawner calls this for each shape position. The object is taken from its pool and
    /// placed at position by PutItemInScene.
    /// </summary>
    public static ItemObject CreateStaticItem(Vector3 position, ItemType type, int level)
    {
        GameObject go = ItemManager.CreateItem(type, level);
        ItemObject item = go.GetComponent<ItemObject>();
        item.PutItemInScene(position);
        return item;
    }

    public static void ReturnItem(ItemObject itemObject)
    {
        ItemType itemType = itemObject.ItemType;
        if (itemType == ItemType.Gun)
        {
            _ammoPool.ReturnObject(itemObject.gameObject);
            return;
        }

        if (itemType == ItemType.Gem)
        {
            _gemPool.ReturnObject(itemObject.gameObject);
            return;
        }

        // The stored level is resolved the same way CreateItem does, then clamped at index 0, so a
        // resolved level below 1 still returns to the first pool.
        var lv = Configs.GetItemLevel(itemType, itemObject.Level) - 1;
        lv = lv < 0 ? 0 : lv;
        switch (itemType)
        {
            case ItemType.Coin:
                _coinPools[lv].ReturnObject(itemObject.gameObject);
                return;
            case ItemType.Hp:
                _hpPools[lv].ReturnObject(itemObject.gameObject);
                return;
            case ItemType.Mana:
                _manaPools[lv].ReturnObject(itemObject.gameObject);
                return;
        }
    }

    public static void DestroyItem(ItemObject itemObject)
    {
    }

    #endregion
    #region Clear

    /// <summary>
    /// Guarded by _isInited because the pool arrays hold null entries until InitPool has run.
    /// </summary>
    public static void ClearPools()
    {
        if (!_isInited)
            return;
        foreach (var pool in _coinPools)
            pool.Clear();
        foreach (var pool in _manaPools)
            pool.Clear();
        foreach (var pool in _hpPools)
            pool.Clear();
        _ammoPool.Clear();
        _gemPool.Clear();
    }
    #endregion
}
