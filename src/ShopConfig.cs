/*
 * Defines the serialized shop data. BuyData describes a price in coins, gems, a store product ID,
 * or a video or free unlock, and answers whether it is affordable and what it is worth in coins or
 * gems. ShopConfig is the singleton asset that holds the skill, costume and misc sub-configs plus
 * per-stat inspector entries. The misc config groups booster prices, daily rewards, currency
 * packs, single products and offer combos, and the costume config holds per-combo icons, prices
 * and bonuses. Several getters index arrays by an enum's integer value, so the asset arrays must
 * follow enum order.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using DG.Tweening;
using UnityEngine.UI;
using Assets.Scripts.Manager;
using Assets.Scripts.Utils;
using UnityEngine.Events;
using Stores;
using Object = UnityEngine.Object;

[Serializable]
public class BuyData
{
    [SerializeField]
    private BuyType _type;
    [SerializeField]
    private int _coin;
    [SerializeField]
    private int _gem;
    [SerializeField]
    private string _productID;

    /// <summary>
    /// For Coin and Gem, value must be a boxed int, and for IAP a string, or the cast throws
    /// InvalidCastException; for any other type only the type is stored.
    /// </summary>
    public BuyData(BuyType type, object value)
    {
        _type = type;
        switch (type)
        {
            case BuyType.Coin:
                _coin = (int)value;
                break;
            case BuyType.Gem:
                _gem = (int)value;
                break;
            case BuyType.IAP:
                _productID = (string)value;
                break;
        }
    }

    /// <summary>
    /// Copies field by field, so changing the copy, for example with AddCoinValue, leaves the
    /// source unchanged.
    /// </summary>
    public BuyData(BuyData buyData)
    {
        _type = buyData.Type;
        _coin = buyData.Coin;
        _gem = buyData.Gem;
        _productID = buyData.ProductID;
    }

    public BuyType Type { get { return _type; } }
    public int Coin { get { return _coin; } }
    public int Gem { get { return _gem; } }
    public string ProductID { get { return _productID; } }

    /// <summary>
    /// IAP and Free always report true here, Video depends on an ad being loaded, and any unlisted
    /// type returns false.
    /// </summary>
    public bool CanBuy
    {
        get
        {
            switch (_type)
            {
                case BuyType.Coin:
                    return GamePrefs.Coin >= _coin;
                case BuyType.Gem:
                    return GamePrefs.Gem >= _gem;
                case BuyType.Video:
                    return AdsManager.IsVideoLoaded;
                case BuyType.Free:
                    return true;
                case BuyType.IAP:
                    return true;
                default:
                    return false;
            }
        }
    }

    public int CoinValue()
    {
        switch (_type)
        {
            case BuyType.Coin:
                return _coin;
            case BuyType.Gem:
                // Gem prices are converted at Configs.CoinsPerGem; if that rate were 100, a 3-gem
                // price would count as 300 coins.
                return _gem * Configs.CoinsPerGem;
            default:
                return 0;
        }
    }

    public int GemValue()
    { 
        switch (_type)
        {
            case BuyType.Coin:
                // Integer division truncates: at a rate of 100, a 250-coin price is worth 2 gems.
                return _coin / Configs.CoinsPerGem;
            case BuyType.Gem:
                return _gem;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Adds an amount given in coins to the price in the price's own currency; every other type
    /// ignores it.
    /// </summary>
    public void AddCoinValue(int value)
    {
        switch (_type)
        {
            case BuyType.Coin:
                 _coin += value;
                break;
            case BuyType.Gem:
               // The coins are converted to gems with truncation, so at a rate of 100, adding 150
               // coins adds 1 gem and anything below 100 adds none.
               _gem += value/ Configs.CoinsPerGem;
                break;
            default:
                 break;
        }
    }
}

public class ShopConfig : SingletonScriptableObject<ShopConfig>
{
    [Header("Configs")]
    [SerializeField]
    private ShopSkillConfig _skillConfig;
    [SerializeField]
    private ShopCostumeConfig _costumeConfig;
    [SerializeField]
    private ShopMiscConfig _miscConfig;

    [Header("Inspector")]
    [SerializeField]
    private ShopInspectorStatsData[] _inspectorStatsDatas;

    public ShopMiscConfig MiscConfig { get { return _miscConfig; } }
    public ShopSkillConfig SkillConfig { get { return _skillConfig; } }
    public ShopCostumeConfig CostumeConfig { get { return _costumeConfig; } }

    /// <summary>
    /// The enum's integer value is the array index; a value past the end of the array throws
    /// IndexOutOfRangeException.
    /// </summary>
    public ShopInspectorStatsData GetInspectorData(ShopInspectorStatsType type)
    {
        return _inspectorStatsDatas[(int)type];
    }
}

public class ShopCostumeConfig : ScriptableObject
{
    [SerializeField]
    private CostumeComboItemData[] _combos = new CostumeComboItemData[0];

    public CostumeComboItemData[] Combos { get { return _combos; } }

    /// <summary>
    /// comboIndex is used directly as the array index, with no range check.
    /// </summary>
    public CostumeComboItemData GetCombo(int comboIndex)
    {
        return _combos[comboIndex];
    }

}

[Serializable]
public class CostumeComboItemData
{
    [SerializeField]
    private Sprite _hatIcon;
    [SerializeField]
    private Sprite _shirtIcon;
    [SerializeField]
    private Sprite _comboIcon;
    [SerializeField]
    private BuyData _hatBuyData;
    [SerializeField]
    private BuyData _shirtBuyData;
    [SerializeField]
    private BuyData _comboBuyData;
    
    [SerializeField]
    private CostumeBonusData _hatBonusData;
    [SerializeField]
    private CostumeBonusData _shirtBonusData;


    public Sprite ShirtIcon { get { return _shirtIcon; } }
    public Sprite HatIcon { get { return _hatIcon; } }
    public Sprite ComboIcon { get { return _comboIcon; } }

    public BuyData ShirtBuyData { get { return _shirtBuyData; } }
    public BuyData HatBuyData { get { return _hatBuyData; } }
    public BuyData ComboBuyData { get { return _comboBuyData; } }

    public CostumeBonusData ShirtBonusData { get { return _shirtBonusData; } }
    public CostumeBonusData HatBonusData { get { return _hatBonusData; } }

    /// <summary>
    /// Replaces every price, bonus and icon of the combo at once; the BuyData and bonus objects are
    /// stored as references.
    /// </summary>
    public void UpdateData(CostumeBonusData hatBonusData, CostumeBonusData shirtBonusData ,BuyData hatBuyData, BuyData shirtBuyData, BuyData comboBuyData, Sprite hat, Sprite shirt, Sprite combo)
    {
        _hatBonusData = hatBonusData;
        _shirtBonusData = shirtBonusData;

       _hatBuyData = hatBuyData;
        _shirtBuyData = shirtBuyData;
        _comboBuyData = comboBuyData;
        _hatIcon = hat;
        _shirtIcon = shirt;
        _comboIcon = combo;
    }
}

/// <summary>
/// Code can only read these values; they are all set through the asset's serialized fields.
/// </summary>
public class ShopMiscConfig : ScriptableObject
{
    [Header("Boosters")]
    [SerializeField]
    private BuyData[] _boosterBuyDatas;
    [SerializeField]
    private DailyReward[] _dailyRewards;

    [Header("Packs")]
    [SerializeField]
    private ShopProduct[] _gemPacks;
    [SerializeField]
    private ShopProduct[] _coinPacks;
    [SerializeField]
    private ShopProduct[] _starPacks;

    [Header("Misc")]
    [SerializeField]
    private ShopProduct _removeEnforceAds;
    [SerializeField]
    private ShopProduct _removeAdsChest;
    [SerializeField]
    private ShopProduct _doubleCoinEndGame;
    [SerializeField]
    private ShopProduct _freeContinueCheckpoint;

    [Header("Offers")]
    [SerializeField]
    private ShopOfferCombo[] _offerCombos;

    /// <summary>
    /// Defaults to 23 hours (60 × 60 × 23 = 82,800 seconds).
    /// </summary>
    [Time("Daily Reward Cooldown")]
    [Header("Daily Reward")]
    [SerializeField]
    private float _dailyRewardSec = 60 * 60 * 23;

    /// <summary>
    /// Entries must follow the Booster enum order, because the enum value is the array index.
    /// </summary>
    public BuyData GetBoosterBuyData(Booster booster)
    {
        return _boosterBuyDatas[(int)booster];
    }

    public DailyReward[] DailyRewards { get { return _dailyRewards; } }

    public float DailyRewardSec { get { return _dailyRewardSec; } }
    public ShopProduct[] GemPacks { get { return _gemPacks; } }
    public ShopProduct[] CoinPacks { get { return _coinPacks; } }
    public ShopProduct[] StarPacks { get { return _starPacks; } }
    public ShopProduct RemoveEnforceAds { get { return _removeEnforceAds; } }
    public ShopProduct RemoveAdsChest { get { return _removeAdsChest; } }
    public ShopProduct DoubleCoinEndGame { get { return _doubleCoinEndGame; } }
    public ShopProduct FreeContinueCheckpoint { get { return _freeContinueCheckpoint; } }
    public ShopOfferCombo[] OfferCombos { get { return _offerCombos; } }
}

[Serializable]
public class DailyReward
{
    /// <summary>
    /// None is -1, so the reward kinds are numbered from 0, starting with Coin.
    /// </summary>
    public enum RewardType
    {
        None = -1,

        Coin,
        BoosterDamage,
        BoosterShield,
        BoosterMana,
        Gem
    }

    [SerializeField]
    private RewardType _type;
    [SerializeField]
    private Sprite _icon;
    [SerializeField]
    private int _value;

    public RewardType Type { get { return _type; } }
    public Sprite Icon { get { return _icon; } }
    public int Value { get { return _value; } }
}

[Serializable]
public class ShopProduct
{
    /// <summary>
    /// This placeholder stays until a name is set in the asset.
    /// </summary>
    [SerializeField]
    private string _name = "Unassigned name";
    [SerializeField]
    private Sprite _icon;
    [SerializeField]
    private int _value;

    [SerializeField]
    private BuyData _buyData;

    public string Name { get { return _name; } }
    public Sprite Icon { get { return _icon; } }
    public int Value { get { return _value; } }
    public BuyData BuyData { get { return _buyData; } }
}

[Serializable]
public class ShopOfferCombo
{
    [SerializeField]
    private ShopOffer[] _shopOffers;
    [SerializeField]
    private BuyData _buyData;
    [SerializeField]
    private int _level;
    [SerializeField]
    private int _multipleValue;

    /// <summary>
    /// The multiplier parameter comes before level, so positional calls must pass them in that
    /// order; both default to 0.
    /// </summary>
    public ShopOfferCombo(ShopOffer[] offers, BuyData buyData, int xValue = 0, int level = 0)
    {
        _shopOffers = offers;
        _buyData = buyData;
        _multipleValue = xValue;
        _level = level;
    }

    public ShopOffer[] ShopOffers { get { return _shopOffers; } }
    public BuyData BuyData { get { return _buyData; } }
    public int Level { get { return _level; } }
    public int MultipleValue { get { return _multipleValue; } }
}

[Serializable]
public class ShopOffer
{
    [SerializeField]
    private ShopOfferType _type;
    [SerializeField]
    private int _value;

    /// <summary>
    /// Pairs an offer kind with its amount; code can only read them after construction.
    /// </summary>
    public ShopOffer(ShopOfferType type, int value)
    {
        _type = type;
        _value = value;
    }

    public ShopOfferType Type { get { return _type; } }
    public int Value { get { return _value; } }
}
