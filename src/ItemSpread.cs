using UnityEngine;

/// <summary>
/// Throws pooled items out of a point with forces from ItemConfig's force ranges.
/// </summary>
public static class ItemSpread
{
    /// <summary>
    /// Each item gets a random force from the range, to a random side.
    /// </summary>
    public static void SpreadItem(ItemType type, Vector3 position, int count, int level, ForceRangeType forceRangeType)
    {
        ForceRange range = SingletonScriptableObject<ItemConfig>.Instance.GetForceRange(forceRangeType);
        for (int i = 0; i < count; i++)
        {
            float forceX = range.forceX.Random;
            if (Random.value < 0.5f)
            {
                forceX = -forceX;
            }
            Spread(type, level, position, forceX, range.forceY.Random);
        }
    }

    /// <summary>
    /// Fans the items out evenly from left to right, so a drop does not pile up on one side; a
    /// single item goes straight up.
    /// </summary>
    public static void SpreadItemEvenly(ItemType type, Vector3 position, int count, int level, ForceRangeType forceRangeType)
    {
        ForceRange range = SingletonScriptableObject<ItemConfig>.Instance.GetForceRange(forceRangeType);
        for (int i = 0; i < count; i++)
        {
            float side = count > 1 ? Mathf.Lerp(-1f, 1f, (float)i / (count - 1)) : 0f;
            Spread(type, level, position, side * range.forceX.Random, range.forceY.Random);
        }
    }

    private static void Spread(ItemType type, int level, Vector3 position, float forceX, float forceY)
    {
        GameObject go = ItemManager.CreateItem(type, level);
        go.GetComponent<ItemObject>().Spread(position, forceX, forceY);
    }
}
