/// <summary>
/// Callbacks that an object implements to react to activation and deactivation.
/// </summary>
public interface IActiveListener
{
    void OnActive();
    void OnDeactive();
}
