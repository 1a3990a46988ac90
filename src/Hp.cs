/// <summary>
/// Health item whose ICollectable methods report the Hp type and its Value; Collect destroys the
/// object and always returns true.
/// </summary>
public class Hp : Item, ICollectable
{
    #region Properties
    public override ItemType Type { get { return ItemType.Hp; } }
    #endregion

    #region MonoBehaviour
    protected override void OnStart()
    {
        base.OnStart();
    }
    #endregion


    public ItemType GetItemType()
    {
        return ItemType.Hp;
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
