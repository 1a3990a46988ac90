/// <summary>
/// A state built from three callbacks, run by Enter, Update and Exit respectively; each must be
/// non-null, or calling its method throws a NullReferenceException.
/// </summary>
public class BaseState
{
    private Callback _enterCallback;
    private Callback _updateCallback;
    private Callback _exitCallback;

    public BaseState(Callback enter, Callback update, Callback exit)
    {
        _enterCallback = enter;
        _updateCallback = update;
        _exitCallback = exit;
    }

    public void Enter()
    {
        _enterCallback();
    }

    public void Update()
    {
        _updateCallback();
    }

    public void Exit()
    {
        _exitCallback();
    }
}
