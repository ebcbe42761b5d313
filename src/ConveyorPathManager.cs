using UnityEngine;

/// <summary>
/// The belt's route: its child ConveyorPathPoint objects in hierarchy order, travelled at a fixed
/// speed from one waypoint to the next.
/// </summary>
public class ConveyorPathManager : MonoBehaviour
{
    /// <summary>
    /// Belt speed in units per second.
    /// </summary>
    public float speed = 1f;

    ConveyorPathPoint[] pathPoints;

    void Awake()
    {
        // Waypoints are gathered in Awake so they exist before the first piece spawns.
        FillPathPoints();
    }

    public Transform GetStartTransform()
    {
        return pathPoints[0].transform;
    }

    public float GetLengthOfPath()
    {
        float length = 0f;
        for (int i = 1; i < pathPoints.Length; i++)
        {
            length += Vector3.Distance(pathPoints[i - 1].transform.position, pathPoints[i].transform.position);
        }
        return length;
    }

    /// <summary>
    /// Where a piece stands that left waypoint index time seconds ago: time * speed along the
    /// straight segment to the next waypoint, facing along it. Example: a 2 unit segment at speed 1
    /// gives its middle after 1 second and the next waypoint, crossed, after 2.
    /// </summary>
    public (Vector3 position, Quaternion rotation, bool crossedWaypoint, bool finished) GetPositionAndRotation(int index, float time)
    {
        Transform from = pathPoints[index].transform;
        if (index >= pathPoints.Length - 1)
        {
            return (from.position, from.rotation, false, true);
        }
        Vector3 to = pathPoints[index + 1].transform.position;
        float segmentLength = Vector3.Distance(from.position, to);
        Quaternion rotation = Quaternion.LookRotation(to - from.position);
        if (time * speed >= segmentLength)
        {
            return (to, rotation, true, false);
        }
        return (from.position + (to - from.position) * (time * speed / segmentLength), rotation, false, false);
    }

    void FillPathPoints()
    {
        pathPoints = GetComponentsInChildren<ConveyorPathPoint>();
    }
}
