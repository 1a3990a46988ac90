/*
 * Extension method that returns true only for ForwardLoop and PingPongLoop.
 */
using UnityEngine;

public static class LerpDirectionHelper 
{
    public static bool IsInfinite(this LerpDirection direction)
    {
        return direction == LerpDirection.ForwardLoop || direction == LerpDirection.PingPongLoop;
    }
}
