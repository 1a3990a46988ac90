/*
 * Configuration for the in-game shop: HP and mana items with icon, value and price, and per-zone,
 * per-stage ad rewards. HPItem and ManaItem pick the item whose value is nearest a remaining
 * amount.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopInGameItem
{
    [SerializeField]
    private Sprite _icon;

    [SerializeField]
    private int _value;

    [SerializeField]
    private int _price;

    #region Properties

    public int Value { get { return _value; } }
    public Sprite Icon { get { return _icon; } }

    public int Price { get { return _price; } }
    #endregion
}

/// <summary>
/// Each item array must have at least one entry, because the search starts at index 0.
/// </summary>
public class ShopInGameConfig : SingletonScriptableObject<ShopInGameConfig>
{
    #region Fields
    [Header("Items")]
    [SerializeField]
    private ShopInGameItem[] _hpItems;

    [SerializeField]
    private ShopInGameItem[] _manaItems;

    [Header("Zone Data")]
    [SerializeField]
    private ShopInGameZoneData[] _zoneDatas;
    #endregion

    #region Methods
    public ShopInGameStageData GetShopInGameStageData(int zone, int stage)
    {
        // Zone and stage are 1-based, e.g. zone 1, stage 2 reads _zoneDatas[0].StageDatas[1].
        return _zoneDatas[zone - 1].StageDatas[stage - 1];
    }

    /// <summary>
    /// E.g. values 20, 50, 100 with 60 remaining give distances 40, 10 and 40, so the 50 item is
    /// returned. On a tie the earlier item wins because the comparison is strict.
    /// </summary>
    public ShopInGameItem HPItem(int remainHealth)
    {
        int id = 0;
        int minRemain = Mathf.Abs(remainHealth - _hpItems[0].Value);

        for (int i = 1; i < _hpItems.Length; ++i)
        {
            if (Mathf.Abs(remainHealth - _hpItems[i].Value) < minRemain)
            {
                id = i;
                minRemain = Mathf.Abs(remainHealth - _hpItems[i].Value);
            }
        }

        return _hpItems[id];
    }

    /// <summary>
    /// Same nearest-value search as HPItem, over the mana items.
    /// </summary>
    public ShopInGameItem ManaItem(int remainMana)
    {
        int id = 0;
        int minRemain = Mathf.Abs(remainMana - _manaItems[0].Value);

        for (int i = 1; i < _manaItems.Length; ++i)
        {
            if (Mathf.Abs(remainMana - _manaItems[i].Value) < minRemain)
            {
                id = i;
                minRemain = Mathf.Abs(remainMana - _manaItems[i].Value);
            }
        }

        return _manaItems[id];
    }
    #endregion
}

[Serializable]
public class ShopInGameZoneData
{
    #region Fields
    [SerializeField]
    private ShopInGameStageData[] _stageDatas;
    #endregion

    #region Constructor
    public ShopInGameZoneData()
    {
        // Starts with Configs.MaxStage empty slots, one for each stage.
        _stageDatas = new ShopInGameStageData[Configs.MaxStage];
    }
    #endregion

    #region Properties
    public ShopInGameStageData[] StageDatas
    {
        get { return _stageDatas; }

        set
        {
            _stageDatas = value;
        }
    }
    #endregion
}

[Serializable]
public class ShopInGameStageData
{
    #region Fields
    [SerializeField]
    private int _adsCoin;

    [SerializeField]
    private int _adsGem;
    #endregion

    #region Properties
    public int AdsCoin { get { return _adsCoin; } set { _adsCoin = value; } }

    public int AdsGem { get { return _adsGem; } set { _adsGem = value; } }
    #endregion
}
