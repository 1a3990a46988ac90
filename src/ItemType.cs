/// <summary>
/// Stored in data by number: None 0, Coin 1, Hp 2, Mana 3, Gun 4, Gem 5. HP and Ammo are other names
/// of Hp and Gun.
/// </summary>
public enum ItemType
{
    None = 0,
    Coin = 1,
    Hp = 2,
    Mana = 3,
    Gun = 4,
    Gem = 5,
    HP = Hp,
    Ammo = Gun,
}
