/// <summary>
/// Five ways to pay: Free, Coin, Gem, IAP or Video, numbered from zero.
/// </summary>
public enum BuyType
{
    Free,
    Coin,
    Gem,
    IAP,
    Video
}
