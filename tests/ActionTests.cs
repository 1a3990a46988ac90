/*
 * Checks that a sequence played on a game object runs its delayed calls in order, each delay
 * counted from the end of the step before, and calls the completion callback in the frame of the
 * last step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ActionTests : GameTest
{
    [Fact]
    public void SequencePlayedOnAGameObjectRunsEachStepAfterItsDelayThenFinishes()
    {
        var calls = new List<int>();
        var go = new GameObject("Runner");
        go.PlayAction(SequenceAction.Create(
            DelayCallFuncAction.Create(0.04f, () => calls.Add(1)),
            DelayCallFuncAction.Create(0.04f, () => calls.Add(2))), () => calls.Add(3));

        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Empty(calls);
        EngineLoop.Frame();
        Assert.Equal(new[] { 1 }, calls);
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Equal(new[] { 1 }, calls);
        // The two 0.04 s delays add up: the first call comes on the third frame, and the second
        // call comes with the callback on the sixth.
        EngineLoop.Frame();
        Assert.Equal(new[] { 1, 2, 3 }, calls);
    }
}
