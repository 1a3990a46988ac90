public static class ItemTypeHelper
{
    /// <summary>
    /// Coin, Hp and Mana come in levels; Gun and Gem have one kind each.
    /// </summary>
    public static bool HasLevel(this ItemType type)
    {
        return type == ItemType.Coin || type == ItemType.Hp || type == ItemType.Mana;
    }

    /// <summary>
    /// Coin and Gem spin through AnimationItem frames.
    /// </summary>
    public static bool HasAnimation(this ItemType type)
    {
        return type == ItemType.Coin || type == ItemType.Gem;
    }
}
