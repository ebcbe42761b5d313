/*
 * Builds a belt with speed 2 and three waypoints along x at 0, 4 and 10, then checks the sampled
 * position and facing, crossing into the last point, the finished flag, the total length of 10 and
 * the start point.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConveyorPathTests
{
    [Fact]
    public void ThreeWaypointsGiveHalfwayCrossingFinishAndLength()
    {
        Host.Reset();
        var belt = new GameObject("Belt").AddComponent<ConveyorPathManager>();
        belt.speed = 2f;
        foreach (float x in new[] { 0f, 4f, 10f })
        {
            var point = new GameObject("Point").AddComponent<ConveyorPathPoint>();
            point.transform.parent = belt.transform;
            point.transform.position = new Vector3(x, 1f, 0f);
        }
        Host.Frame(0.02f);

        var halfway = belt.GetPositionAndRotation(0, 1f);
        Near(new Vector3(2f, 1f, 0f), halfway.position);
        Near(new Vector3(1f, 0f, 0f), halfway.rotation * Vector3.forward);
        Assert.False(halfway.crossedWaypoint || halfway.finished);
        // From the point at x 4, the argument 3 at speed 2 covers the 6 units to x 10, so the
        // sample is expected to cross into the last point without being finished.
        var crossing = belt.GetPositionAndRotation(1, 3f);
        Assert.True(crossing.crossedWaypoint && !crossing.finished);
        Near(new Vector3(10f, 1f, 0f), crossing.position);
        Assert.True(belt.GetPositionAndRotation(2, 0f).finished);
        Assert.Equal(10f, belt.GetLengthOfPath(), 4);
        Near(new Vector3(0f, 1f, 0f), belt.GetStartTransform().position);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, $"expected {expected}, got {actual}");
    }
}
