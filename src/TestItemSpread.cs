/*
 * The Inspector button on spread calls Test, which spreads between min and max level-1 coins. The
 * + 1 is needed because integer Random.Range excludes its upper bound.
 */
using UnityEngine;
using PathologicalGames;

public class TestItemSpread : MonoBehaviour
{
    public int min, max;
    [InspectorButton("Test", 200)]
    public bool spread;
    public ForceRangeType forceRange;

    public void Test()
    {
        ItemSpread.SpreadItem(ItemType.Coin, transform.position, Random.Range(min, max + 1), 1, forceRange);
    }

    public void Test2()
    {
    }
}
