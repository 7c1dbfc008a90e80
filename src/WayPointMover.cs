using UnityEngine;

/// <summary>
/// Walks a path of points: each call moves a point along it by speed times the frame time and
/// returns it, and the point stays on the last one at the end.
/// </summary>
public class WayPointMover {
    private Vector3[] wayPoints;
    private int nextIndex;
    private Vector3 currentPoint;

    public void Init(Vector3[] points) {
        wayPoints = points;
        nextIndex = 1;
        currentPoint = points[0];
    }

    public Vector3 GetNextPoint(float speed) {
        float distance = speed * Time.deltaTime;
        while (0f < distance && nextIndex < wayPoints.Length) {
            Vector3 toNext = wayPoints[nextIndex] - currentPoint;
            float length = toNext.magnitude;
            if (length <= distance) {
                currentPoint = wayPoints[nextIndex];
                nextIndex++;
                distance -= length;
            }
            else {
                currentPoint += toNext / length * distance;
                distance = 0f;
            }
        }
        return currentPoint;
    }
}
