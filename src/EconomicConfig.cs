using System;
using UnityEngine;

/// <summary>
/// Economy values edited as an asset.
/// </summary>
public class EconomicConfig : SingletonScriptableObject<EconomicConfig>
{
    /// <summary>
    /// The US dollar price of one store product.
    /// </summary>
    [Serializable]
    public class ProductPrice
    {
        [SerializeField]
        private string _productId;
        [SerializeField]
        private float _price;

        public string ProductId { get { return _productId; } }
        public float Price { get { return _price; } }
    }

    [SerializeField]
    int _freeGemMax = 5;

    [SerializeField]
    float _freeGemSpawnTime = 1800;

    [SerializeField]
    ProductPrice[] _prices = new ProductPrice[0];

    /// <summary>
    /// Free gems grow back up to this count.
    /// </summary>
    public int FreeGemMax
    {
        get { return _freeGemMax; }
    }

    /// <summary>
    /// Seconds for one free gem to grow back.
    /// </summary>
    public float FreeGemSpawnTime
    {
        get { return _freeGemSpawnTime; }
    }

    /// <summary>
    /// The US dollar price of a store product, shown when the store gives no price text; 0 for an
    /// unknown product.
    /// </summary>
    public float GetPrice(string productId)
    {
        for (int i = 0; i < _prices.Length; i++)
        {
            if (_prices[i].ProductId == productId)
            {
                return _prices[i].Price;
            }
        }

        return 0;
    }
}
