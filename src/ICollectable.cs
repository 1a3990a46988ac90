/// <summary>
/// Declares one method, Collect, which returns a bool result.
/// </summary>
public interface ICollectable
{
    bool Collect();
}
