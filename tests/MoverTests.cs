/*
 * Exercises the movers and move actions by stepping the engine one frame at a time and recording
 * where the moved transform ends up. RunUntilFinished drives a mover's Update until it reports
 * that it has finished. RunHelper drives a MoveHelper for a fixed number of frames and applies its
 * deltas itself. Each Update gets Time.deltaTime after EngineLoop.Frame. Because the expected
 * numbers assume 60 frames a second, one frame's step at speed 7 is 7/60.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MoverTests : GameTest
{
    private const float Tolerance = 0.02f;

    /// <summary>
    /// Gives each test a fresh object at z 0, so positions never carry over between tests.
    /// </summary>
    private static Transform At(float x, float y)
    {
        var go = new GameObject("Moved");
        go.transform.position = new Vector3(x, y, 0);
        return go.transform;
    }

    /// <summary>
    /// Runs frames, updating the mover with each frame's time as its owner does, until it says it has finished.
    /// </summary>
    private static List<Vector3> RunUntilFinished(Transform moved, Mover mover, int maxFrames)
    {
        // Records the position after every update, including the one that reports finishing, so
        // path.Count is the number of frames the move took; maxFrames stops a mover that never
        // finishes.
        var path = new List<Vector3>();
        for (int i = 0; i < maxFrames; i++)
        {
            EngineLoop.Frame();
            bool finished = mover.Update(Time.deltaTime);
            path.Add(moved.position);
            if (finished)
                break;
        }
        return path;
    }

    /// <summary>
    /// Runs a MoveHelper as an entity does each step: when it moved, the transform is translated by its deltas.
    /// </summary>
    private static List<Vector3> RunHelper(Transform moved, MoveHelper helper, int frames)
    {
        var path = new List<Vector3>();
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Frame();
            // Deltas are applied only on frames where Update returns true, so a finished or idle
            // helper leaves the transform where it is.
            if (helper.Update(Time.deltaTime))
                moved.position += new Vector3(helper.DeltaX, helper.DeltaY, 0);
            path.Add(moved.position);
        }
        return path;
    }

    [Fact]
    public void HLoopMoverSnapsToEachBoundAndFinishesWhenItsLegsAreUsed()
    {
        Transform moved = At(0, 0);
        var mover = new HLoopMover();
        // The exact equality on −1 and 1 below checks that the mover lands on its bounds rather
        // than near them.
        mover.Construct(moved, 2f, 1f, 1f, true, true, 2);

        List<Vector3> path = RunUntilFinished(moved, mover, 200);

        Assert.InRange(path.Count, 89, 92);
        Assert.Equal(-1f, path.Min(p => p.x));
        Assert.Equal(1f, moved.position.x);
        // Once finished, a further update still reports finished and leaves x at 1.
        Assert.True(mover.Update(0.1f));
        Assert.Equal(1f, moved.position.x);
    }

    [Fact]
    public void VLoopMoverReflectsItsOvershootAndStaysBetweenItsBounds()
    {
        Transform moved = At(3, 0);
        var mover = new VLoopMover();
        mover.Construct(moved, 7f, 0.5f, 0.5f, true, false, 4);

        List<Vector3> path = RunUntilFinished(moved, mover, 200);

        Assert.All(path, p => Assert.InRange(p.y, -0.5f, 0.5f));
        Assert.All(path, p => Assert.Equal(3f, p.x));
        Assert.InRange(path.Count, 28, 32);
        // The lowest point lies within one frame's step (7/60) above −0.5, so the overshoot past
        // the bound was folded back inside.
        Assert.InRange(path.Min(p => p.y), -0.5f, -0.5f + 7f / 60);
    }

    [Fact]
    public void DLoopMoverTravelsAlongItsAngleFoldedBelowHalfATurn()
    {
        Transform moved = At(0, 0);
        var mover = new DLoopMover();
        mover.Construct(moved, 3f, 225f, 1f, 2f, true, true, 2);

        List<Vector3> path = RunUntilFinished(moved, mover, 200);

        // 225° folded below 180° is 45°, so every point has x equal to y; the extremes −√0.5 ≈
        // −0.707 and 2·√0.5 ≈ 1.414 are distances 1 and 2 along that line.
        Assert.All(path, p => Assert.Equal(p.x, p.y, 3));
        float end = Mathf.Sqrt(0.5f);
        Assert.Equal(-end, path.Min(p => p.x), 3);
        Assert.Equal(2 * end, moved.position.x, 3);
        Assert.InRange(path.Count, 79, 82);
    }

    [Fact]
    public void JumpActionHopsItsCountOfArcsWhileCoveringItsDelta()
    {
        Transform moved = At(1, 1);
        bool done = false;
        JumpAction jump = JumpAction.Create(new Vector3(2, 0), 1f, 2, false, 0.5f);
        moved.gameObject.PlayAction(jump, () => done = true);

        var path = new List<Vector3>();
        // Capped at 40 frames so the test ends even if the callback never runs.
        for (int i = 0; i < 40 && !done; i++)
        {
            EngineLoop.Frame();
            path.Add(moved.position);
        }

        Assert.True(done);
        Assert.Equal(new Vector3(3, 1), moved.position);
        // The peak of 2 is the start height of 1 plus the jump height of 1.
        Assert.Equal(2f, path.Max(p => p.y), 2);
        Assert.Equal(1.5f, path[6].x, 1);
        // Half of the 0.5 s, or 15 frames, in, the first of the two hops has landed: x has covered
        // half the delta and y is back at the start.
        Assert.Equal(2f, path[14].x, 1);
        Assert.Equal(1f, path[14].y, 1);

        // Played again, the same action jumps once more from where it is.
        moved.gameObject.PlayAction(jump, null);
        // 0.6 s is longer than the action's 0.5 s, and the second play starts from (3, 1), so it
        // ends at (5, 1).
        EngineLoop.Run(0.6f);
        Assert.Equal(new Vector3(5, 1), moved.position);
    }

    [Theory]
    [InlineData(0f, 30)]
    [InlineData(0.2f, 22)]
    public void HMoveAccActionSpeedsUpEachFrameAndStopsExactlyOnItsTarget(float acc, int expectedFrames)
    {
        Transform moved = At(-1, 2);
        bool done = false;
        moved.gameObject.PlayAction(HMoveAccAction.MoveBy(-3f, 6f, acc), () => done = true);

        int frames = 0;
        for (; frames < 60 && !done; frames++)
            EngineLoop.Frame();

        // With no acceleration, 3 units at 6 per second take 0.5 s, or 30 frames; a positive
        // acceleration shortens this.
        Assert.InRange(frames, expectedFrames - 1, expectedFrames + 1);
        // Exact equality checks that the final step is clamped onto −1 − 3 = −4 and that y is
        // untouched.
        Assert.Equal(new Vector3(-4, 2), moved.position);
    }

    [Fact]
    public void CubicBezierActionFollowsTheCurveOfItsControlPointsToItsEnd()
    {
        Transform moved = At(1, 0);
        bool done = false;
        moved.gameObject.PlayAction(CubicBezierAction.BezierBy(new Vector3(0, 4), new Vector3(4, 4), new Vector3(4, 0), 0.5f), () => done = true);

        EngineLoop.Run(0.25f);
        Vector3 middle = moved.position;
        EngineLoop.Run(0.3f);

        // At t = 0.5, a cubic Bezier weighs its points 1/8, 3/8, 3/8, 1/8: x = 3/8·4 + 1/8·4 = 2
        // and y = 3/8·4 + 3/8·4 = 3 relative to the start, giving (3, 3).
        Assert.Equal(3f, middle.x, 2);
        Assert.Equal(3f, middle.y, 2);
        Assert.True(done);
        Assert.Equal(new Vector3(5, 0), moved.position);
    }

    [Fact]
    public void MoveHelperHMoveByCoversExactlyItsDistanceAndCallsBackOnce()
    {
        Transform moved = At(0, 0);
        var helper = new MoveHelper();
        helper.Owner = moved;
        int calls = 0;
        helper.HMoveBy(1.3f, 6f, HDirection.Left, () => calls++);

        // 1.3 units at 6 per second take about 13 frames; the rest of the 30 frames check that the
        // callback does not fire again.
        RunHelper(moved, helper, 30);

        Assert.Equal(-1.3f, moved.position.x, 4);
        Assert.Equal(1, calls);
        Assert.True(helper.Finished);
    }

    [Fact]
    public void MoveHelperHMoveToStopsOnItsEndEvenWhenTheLastStepOvershoots()
    {
        Transform moved = At(2, 0);
        var helper = new MoveHelper();
        helper.Owner = moved;
        bool arrived = false;
        helper.HMoveTo(3.05f, 7f, HDirection.Right, () => arrived = true);

        RunHelper(moved, helper, 20);

        Assert.True(arrived);
        Assert.Equal(3.05f, moved.position.x, 4);

        // Already on its end, it arrives at once.
        moved.position = new Vector3(3.05f, 0, 0);
        arrived = false;
        helper.HMoveTo(3.05f, 7f, HDirection.Right, () => arrived = true);
        // One frame is enough when the start already equals the end, and exact equality shows that
        // no step was added.
        RunHelper(moved, helper, 1);
        Assert.True(arrived);
        Assert.Equal(3.05f, moved.position.x);
    }

    [Fact]
    public void MoveHelperJumpUpAlongAParabola2PeaksAtItsHeightAndLandsItsDistanceAway()
    {
        Transform moved = At(0, 0);
        var helper = new MoveHelper();
        // Owner is not set here, since RunHelper moves the transform from the deltas.
        helper.JumpUp(new Parabola2(3f, 1.5f, 6f), HDirection.Left);

        List<Vector3> path = RunHelper(moved, helper, 30);

        Assert.Equal(1.5f, path.Max(p => p.y), 2);
        // 3 units at 6 per second take 30 frames; at frame 15, halfway, x is at half the distance
        // and y is at the 1.5 peak.
        Assert.Equal(-1.5f, path[14].x, 2);
        Assert.Equal(-3f, path[29].x, 2);
        Assert.Equal(0f, path[29].y, 2);
    }

    [Fact]
    public void MoveHelperJumpDownStartsAtThePeakAndFallsItsHeightOverHalfItsDistance()
    {
        Transform moved = At(0, 2f);
        var helper = new MoveHelper();
        helper.JumpDown(new Parabola2(4f, 2f, 8f), HDirection.Right);

        List<Vector3> path = RunHelper(moved, helper, 15);

        Assert.All(path.Skip(1), p => Assert.True(p.y < 2f));
        Assert.Equal(2f, path[14].x, 2);
        Assert.Equal(0f, path[14].y, 2);
        // Both differences are negative, so this checks that the last frame drops y more than the
        // first, meaning the fall speeds up.
        Assert.True(path[1].y - path[0].y > path[14].y - path[13].y);
    }

    [Fact]
    public void MoveHelperDMoveDownDivesAtItsAngleWithASpeedGrowingEachFrame()
    {
        Transform moved = At(0, 5);
        var helper = new MoveHelper();
        helper.DMoveDown(135f, 6f, 0.6f, HDirection.Right);

        List<Vector3> path = RunHelper(moved, helper, 10);

        // 135° moves right and down equally, so x grows by exactly what y loses from 5.
        Assert.All(path, p => Assert.Equal(p.x, 5 - p.y, 3));
        float first = path[0].x;
        float last = path[9].x - path[8].x;
        // The speed gains 0.6 before each step, so frame 1 moves at 6.6 and frame 10 at 6 + 10·0.6
        // = 12, each times cos 45° ≈ 0.707 over 1/60 s.
        Assert.Equal(6.6f * Mathf.Sqrt(0.5f) / 60, first, 4);
        Assert.Equal(12f * Mathf.Sqrt(0.5f) / 60, last, 4);
    }

    [Fact]
    public void MoveHelperMoveKeepsItsSpeedsWithTheSignOfXAsTheDirection()
    {
        Transform moved = At(0, 0);
        var helper = new MoveHelper();
        helper.Move(-3f, 1.5f);

        // 60 frames make one second, so the position equals the two speeds.
        RunHelper(moved, helper, 60);

        Assert.Equal(-3f, moved.position.x, 2);
        Assert.Equal(1.5f, moved.position.y, 2);
        Assert.Equal(HDirection.Left, helper.HDirection);
    }

    [Fact]
    public void VAccMoverAndHByMover2GiveTheDeltasOfTheirMaths()
    {
        var fall = new VAccMover();
        fall.VDirection = VDirection.Down;
        fall.Move(1f, 0.5f);
        var slide = new HByMover2();
        slide.Play(2f, 1.5f, 3f);

        float y = 0, x = 0;
        for (int i = 0; i < 3; i++)
        {
            if (fall.Update(0.1f))
                y += fall.DeltaY;
            if (slide.Update(0.1f))
                x += slide.DeltaX;
        }

        // At 0.5 acceleration over 0.1 s steps, the speed grows by 0.05 before each step: 1.05,
        // 1.1, 1.15, each moved for 0.1 s downwards.
        Assert.Equal(-(1.05f + 1.1f + 1.15f) * 0.1f, y, 4);
        Assert.Equal(-0.5f, x, 4);
        Assert.True(slide.Finished);
    }
}
