/// <summary>
/// One item of a special offer; stored as a number in ShopMiscConfig's offer combos.
/// </summary>
public enum ShopOfferType
{
    Coin = 0,
    Gem = 1,
    Star = 2,
    CostumeCombo = 3,
    DamageBooster = 4,
    ManaBooster = 5,
    ShieldBooster = 6,
    Zone = 7,
}
