/*
 * Single shared asset holding inspector-tuned booster amounts, 24 mana and 24 shield by default,
 * plus a critical damage bonus, all exposed read-only.
 */
using UnityEngine;

public class BoosterConfig : SingletonScriptableObject<BoosterConfig>
{
    [SerializeField]
    int _manaAmount = 24;

    [SerializeField]
    int _shieldAmount = 24;
    
    [SerializeField]
    BonusData _damageCritical = new BonusData(0, 1);

    public int ManaAmount
    {
        get { return _manaAmount; }
    }

    public int ShieldAmount
    {
        get { return _shieldAmount; }
    }

    public BonusData DamageCritical
    {
        get { return _damageCritical; }
    }
}
