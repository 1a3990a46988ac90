/*
 * Mana pickup that reports its type and inherited value through ICollectable. Collect destroys the
 * object and always reports success.
 */
using UnityEngine;

public class Mana : Item, ICollectable
{

    public override ItemType Type { get { return ItemType.Mana; } }

    protected override void OnStart()
    {
        base.OnStart();
    }

    public ItemType GetItemType()
    {
        return ItemType.Mana;
    }

    public int GetValue()
    {
        return Value;
    }

    public bool Collect()
    {
        Destroy(gameObject);
        return true;
    }
}
