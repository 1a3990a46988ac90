/// <summary>
/// How a LerpAction runs: once start to end, looping start to end, or looping back and forth.
/// </summary>
public enum LerpDirection
{
    Forward,
    ForwardLoop,
    PingPongLoop,
}
